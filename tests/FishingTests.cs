/*
 * Drives the fishing mode end to end through the booted game. Each fact boots the scene and enters
 * the pond from the HUD button. It then drags tools from their slots onto screen points with
 * pointer events and steps the engine loop until each tool resolves. Results are read back from a
 * fresh FishingModel (the saved pond), from inventory and tracker counts, and from the views found
 * in the scene. The shared ui and pond fields are set only by Scene, so every helper that aims
 * through a camera needs Scene to have run first. Pick presses and drags, Move continues the drag
 * or releases it, and Use combines the two and lets the tool play out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kitty.DataModel;
using Kitty.DataModel.Fishing;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Fishing;
using Kitty.GameStates.World.UI;
using Kitty.Managers;
using Kitty.NGUI;
using Kitty.Tracking;
using Kitty.UI.Tooltips;
using Kitty.Utils;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Kitty.Tests
{
	public class FishingTests
	{
		/// <summary>
		/// The screen centre, taken from the screen size when the type is first used; paddle drops
		/// use it as a point on open water.
		/// </summary>
		static readonly Vector3 Water = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		/// <summary>
		/// The NGUI camera, used to find where dragged copies sit on screen; set by Scene.
		/// </summary>
		static Camera ui;
		/// <summary>
		/// The pond root found by Scene; its FishingCamera projects fish and rocks to screen
		/// points.
		/// </summary>
		static FishingRoot pond;

		// Boots; the scene holds the NGUI camera and the pond root (Example.Host).
		static void Scene()
		{
			Game.Boot();
			ui = UICamera.mainCamera;
			// GetComponent is called on whatever Find returns, so a scene without the fishing view
			// fails here rather than later in a helper.
			pond = GameObject.Find(FishingAction.FISHING_VIEW_3D_NAME).GetComponent<FishingRoot>();
		}

		// The HUD's fishing button; one frame more starts the pond's effects. The first visit's video is closed by its button.
		static FishingAction Enter(bool closeVideo = true)
		{
			Game.Tap(WorldUI.Instance.transform.Find("fishingButton"));
			// The tap must have switched the state machine to a FishingAction, or the cast throws.
			FishingAction action = (FishingAction)Game.World.ActionStateMachine.CurrentState;
			// Waits until the 2D view exists, because Tap and the exit calls reach their buttons
			// through FishingView2D.
			Game.RunUntil(() => action.FishingView2D != null);
			EngineLoop.Step();
			// SingleOrDefault gives null when no video modal is up and throws if there are
			// several.
			FTUEVideoModal video = Object.FindObjectsOfType<FTUEVideoModal>().SingleOrDefault();
			// With closeVideo false the modal stays open so a fact can inspect it and close it
			// itself.
			if (closeVideo && video != null) Game.Tap(video.transform.Find("closeButton"));
			return action;
		}

		/// <summary>
		/// Finds the button by child name under the 2D view, for example "exitButton" or
		/// "howToFishButton".
		/// </summary>
		static void Tap(FishingAction action, string button) { Game.Tap(action.FishingView2D.transform.Find(button)); }

		static FishingToolElement Slot(string tool)
		{
			// Tool names are short: "net" matches the slot whose def id is "fishingtool-net".
			// Single throws if no slot or several slots carry that id.
			return Object.FindObjectsOfType<FishingToolElement>().Single(s => s.FishingToolDef.Id == "fishingtool-" + tool);
		}

		static T Part<T>(string tool)
		{
			// Inactive children are included, so facts can check hidden parts such as the hook's
			// count label when none is owned.
			return Slot(tool).gameObject.GetComponentInChildren<T>(true);
		}

		static long Owned(string tool)
		{
			return InventoryManager.InventoryItemCount("fishingtool-" + tool);
		}

		// The saved pond.
		static FishingModel Model
		{
			// Each read builds a new FishingModel. A fact that keeps one in a local variable must
			// read Model again after further actions.
			get { return new FishingModel(); }
		}

		static Vector3 ScreenOf(Component target)
		{
			// Projects through the pond's fishing camera, not the NGUI camera, so the point lands
			// where the 3D target appears.
			return pond.FishingCamera.WorldToScreenPoint(target.transform.position);
		}

		// The player picks the tool up from its slot and carries it over a screen point, still holding it; the
		// dragged copy, or null when none is carried.
		static GameObject Pick(string tool, Vector3 screen)
		{
			// The start point is the slot's drag item lifted 10 pixels. The press happens on the
			// item itself and the 10-pixel move while held starts the drag.
			Vector3 from = Example.Host.ScreenPoint(Part<SGNUIDragDropItem>(tool).gameObject) + new Vector3(0f, 10f, 0f);
			Game.Pointer(from - new Vector3(0f, 10f, 0f), true);
			Game.Pointer(from, true);
			// After the move, the pressed object is the dragged copy, or null when the slot gives
			// nothing to drag (a hook with none owned).
			GameObject copy = UICamera.currentTouch.pressed;
			EngineLoop.Step();
			if (copy == null)
			{
				// Nothing was picked up, so the press is released and no drag is left open.
				Game.Pointer(from, false);
				return null;
			}
			// Moves the pointer by the gap between the copy and the target. For example, with the
			// copy at (100, 50), the target at (400, 300) and the pointer at (100, 60), the
			// pointer goes to (400, 310) and the copy lands on the target.
			Game.Pointer(from + screen - ui.WorldToScreenPoint(copy.transform.position), true);
			return copy;
		}

		static void Move(Vector3 by, bool down = true)
		{
			// Relative to the current mouse position; passing down as false releases the pointer,
			// which is the drop.
			Game.Pointer(Input.mousePosition + by, down);
		}

		/// <summary>
		/// Drops the tool where Pick carried it, then runs frames so its effect finishes. Thirty
		/// frames suit catches and reveals, and facts pass 90 when paddling.
		/// </summary>
		static void Use(string tool, Vector3 screen, int frames = 30)
		{
			Pick(tool, screen);
			Move(Vector3.zero, false);
			EngineLoop.Run(frames);
		}

		// A visible fish with no rock beside it.
		static CatchableView FreeFish()
		{
			// First throws when no fish is visible. The guid "a2" is skipped because that fish
			// sits beside a rock.
			return pond.GetAllCatchableViews(true).First(c => c.Guid != "a2");
		}

		// The labels of the tooltip shown while the player holds the owner's tooltip target.
		static string[] Tooltip(Component owner)
		{
			// Hold presses the owner's TooltipReceiver and returns the point. The labels are read
			// while it is held, and the pointer is released afterwards so the next tooltip starts
			// clean.
			Vector2 at = Game.Hold(owner.gameObject.GetComponentInChildren<TooltipReceiver>(true));
			// Each entry is a label name and its text, for example "headerLabel: Net".
			string[] shown = Game.Shown("UIRoot/WorldUI/HeaderBodyTooltip/");
			Game.Pointer(at, false);
			return shown;
		}

		[Fact]
		public void EnteringBuildsThePondAndTheToolSlots()
		{
			Scene();
			// The farm's menu goes with its selection.
			Example.Host.Drag("FarmPlot", 0, 0);
			FishingAction action = Enter();
			Assert.Null(Kitty.GameStates.World.Buildings.BaseBuilding.SelectedBuilding);
			FishingModel model = Model;
			// The chunk count is the smallest that covers MIN_CHUNKS_SIZE, with each chunk 10
			// units long. For example, with ChunkDist 0 and a minimum of 45, five chunks are
			// needed: 50 reaches it and 40 does not.
			Assert.True(model.Chunks.Count * 10f - model.ChunkDist >= FishingController.MIN_CHUNKS_SIZE);
			Assert.True((model.Chunks.Count - 1) * 10f - model.ChunkDist < FishingController.MIN_CHUNKS_SIZE);
			// Zip pairs each chunk with the one before it, so no two neighbouring chunks share a
			// def.
			Assert.All(model.Chunks.Skip(1).Zip(model.Chunks), pair => Assert.NotEqual(pair.First.DefId, pair.Second.DefId));
			// Each chunk holds two fish and one rock.
			Assert.Equal(model.Chunks.Count * 2, Object.FindObjectsOfType<CatchableView>().Length);
			Assert.Equal(model.Chunks.Count, Object.FindObjectsOfType<ObstacleView>().Length);
			Assert.True(pond.FishingCamera.gameObject.activeSelf);
			Assert.Equal(0f, model.Distance);
			Assert.Equal(5, Object.FindObjectsOfType<FishingToolElement>().Length);
			// Dynamite is locked at the starting level; a later fact raises the level to unlock
			// it.
			Assert.False(Part<SGNUIDragDropItem>("dynamite").interactable);
			Assert.True(Part<SGNUIDragDropItem>("net").interactable);
			// The pond covers the HUD: a tap on the shop button under it stays in fishing.
			Example.Host.Drag("shopButton", 0, 0);
			Assert.Same(action, Game.World.ActionStateMachine.CurrentState);
			Assert.Same(action, Game.World.ActionStateMachine.CurrentState);
		}

		[Fact]
		public void WithNoFishInViewTheBoatMovesAtOnce()
		{
			Scene();
			// With the camera moved away, no fish is in view, so entering moves the boat at once
			// by one chunk length, 10.
			pond.FishingCamera.transform.position = new Vector3(0f, 20f, 100f);
			Enter();
			Assert.Equal(10f, Model.Distance);
		}

		[Fact]
		public void PickingUpAToolAimsIt()
		{
			Scene();
			Enter();
			Vector3 aim = ScreenOf(FreeFish());
			GameObject net = Pick("net", aim);
			// While the copy is held the net's count shows 2, one fewer than the 3 owned before
			// the pick.
			Assert.Equal("2", Part<TextMeshPro>("net").text);
			// The cat leans with the aim: its hook blend follows the pointer across the pond's camera.
			EngineLoop.Step();
			// The blend equals the pointer's x over the pond camera's pixel width, to two
			// decimals.
			Assert.Equal(aim.x / pond.FishingCamera.pixelWidth, Kitty.Characters.CharacterManager.GetCharacter("fishingcat").GetComponentInChildren<Animator>().Floats["blend"], 2);
			// Every slot's drag collider is off during the drag, so a second tool cannot be picked
			// up at the same time.
			Assert.All(Object.FindObjectsOfType<FishingToolElement>(), s => Assert.False(s.gameObject.GetComponentInChildren<SGNUIDragDropItem>(true).GetComponent<Collider>().enabled));
			// The copy is green over a fish. Moving it a full screen width to the right takes it
			// off the pond, and it turns white.
			Assert.Equal(Color.green, net.GetComponent<UIWidget>().color);
			Move(new Vector3(Screen.width, 0f, 0f));
			Assert.Equal(Color.white, net.GetComponent<UIWidget>().color);
		}

		[Fact]
		public void ReleasingToolsCatchesRevealsAndPaddles()
		{
			Scene();
			Enter();
			CatchableView fish = FreeFish();
			string guid = fish.Guid;
			Use("net", ScreenOf(fish));
			// No tooltip comes of the slot's press once the tool was dragged off it.
			Assert.Equal((2, 0), (Owned("net"), Game.Shown("UIRoot/WorldUI/HeaderBodyTooltip/").Length));
			Assert.Contains(guid, Model.Chunks.SelectMany(c => c.CaughtCatchables));
			// One net catch brought three fish into the inventory, matching the tracked count
			// below.
			Assert.Equal(3, ItemManager.GetItemDefs<FishItemDef>().Sum(f => InventoryManager.InventoryItemCount(f.Id)));
			Assert.Equal(3, ActionTracker.GetTrackCount("num-fish-caught"));
			// Unity's == reports a destroyed object as equal to null, which is why == is used here
			// instead of Assert.Null.
			Assert.True(fish == null);

			CatchableView other = FreeFish();
			Use("radar", ScreenOf(other));
			Assert.NotNull(other.CatchableVO.FishId);
			// The radar stores the revealed fish id under the fish's guid in its chunk's
			// RevealedCatchables.
			Assert.Equal(other.CatchableVO.FishId, Model.Chunks[other.ChunkIndex].RevealedCatchables[other.Guid]);
			Assert.Equal(2, Owned("radar"));

			Use("paddle", Water, 90);
			// One paddle moves the boat 20 and uses up one paddle.
			Assert.Equal(20f, Model.Distance);
			Assert.Equal(2, Owned("paddle"));
		}

		[Fact]
		public void ToolsAimInTheGameViewThatThePondCameraFits()
		{
			Scene();
			Enter();
			// The game view (1024 x 640, centred) leaves a band at the screen's foot: the paddle dropped there is not used.
			Use("paddle", new Vector3(Water.x, 32f, 0f));
			Assert.Equal(3, Owned("paddle"));
			CatchableView fish = FreeFish();
			Use("net", ScreenOf(fish));
			Assert.True(fish == null);
		}

		[Fact]
		public void ARockBlocksTheNetUntilDynamiteClearsIt()
		{
			Scene();
			// Ten XP reach the next level. Its popup is closed by "button", and the new level
			// unlocks dynamite.
			PlayerModel.Instance.XpAdd(10).Apply();
			EngineLoop.Step();
			Game.TapPopupButton("button");
			Enter();
			ObstacleView rock = Object.FindObjectsOfType<ObstacleView>().First(o => o.ChunkIndex == 0);
			string guid = rock.Guid;
			GameObject net = Pick("net", ScreenOf(rock));
			// The net turns red over a rock, and dropping it there uses nothing, so the count
			// stays at 3.
			Assert.Equal(Color.red, net.GetComponent<UIWidget>().color);
			Move(Vector3.zero, false);
			Assert.Equal(3, Owned("net"));
			Use("dynamite", ScreenOf(rock));
			Assert.Equal(2, Owned("dynamite"));
			Assert.True(rock == null);
			// The rock's guid is recorded in chunk 0's DestroyedDebris, so the rock stays cleared
			// in the saved pond.
			Assert.Equal(new[] { guid }, Model.Chunks[0].DestroyedDebris);
		}

		[Fact]
		public void TheHookCatchesOneFishUnderIt()
		{
			Scene();
			// The player starts with no hook, so one is granted before entering.
			InventoryManager.AddLootInventoryItem("fishingtool-hook", 1, null, null, null).Apply();
			Enter();
			CatchableView fish = FreeFish();
			Use("hook", ScreenOf(fish));
			Assert.True(fish == null);
			// The hook catches exactly one fish and is used up, leaving 0.
			Assert.Equal(1, ItemManager.GetItemDefs<FishItemDef>().Sum(f => InventoryManager.InventoryItemCount(f.Id)));
			Assert.Equal(0, Owned("hook"));
		}

		[Fact]
		public void KittenBonusKeepsThePaddle()
		{
			Scene();
			// Owning kitten-tabby lets the paddle move the boat the usual 20 without using a
			// paddle.
			InventoryManager.AddLootInventoryItem("kitten-tabby", 1, null, null, null).Apply();
			Enter();
			Use("paddle", Water, 90);
			Assert.Equal(20f, Model.Distance);
			Assert.Equal(3, Owned("paddle"));
		}

		[Fact]
		public void PaddlingStreamsChunksAndDropsThePassedOnes()
		{
			Scene();
			Enter();
			Use("paddle", Water, 90);
			List<string> before = Model.Chunks.Select(c => c.DefId).ToList();
			Use("paddle", Water, 90);
			FishingModel model = Model;
			// Two paddles of 20 each give a distance of 40.
			Assert.Equal(40f, model.Distance);
			Assert.Equal(10f, model.ChunkDist);
			// The second paddle passed two chunks. They leave the front, and the remaining defs
			// move up two places in the same order.
			Assert.Equal(before.Skip(2), model.Chunks.Select(c => c.DefId).Take(before.Count - 2));
			CatchableView[] fish = Object.FindObjectsOfType<CatchableView>();
			Assert.Equal(model.Chunks.Count * 2, fish.Length);
			// A fish guid's first character names its chunk's def: a guid starting with "a" lies
			// in a chunk of def "pond-a".
			Assert.All(fish, c => Assert.Equal("pond-" + c.Guid[0], model.Chunks[c.ChunkIndex].DefId));

			// With one chunk allowed at the player's level it follows itself; with none the pond stays empty.
			foreach (string left in new[] { "pond-a", "" })
			{
				Scene();
				// The config's chunk defs are edited in place after the boot and before entering.
				IDictionary<string, object> chunks = gs.data.Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "fishing.chunks");
				// ToList copies the keys first, because removing entries while enumerating the
				// dictionary's Keys would throw.
				foreach (string id in chunks.Keys.Where(k => k != left).ToList()) chunks.Remove(id);
				Enter();
				// The single kept def fills all five chunks, which shows that neighbouring chunks
				// only differ when there is a choice.
				Assert.Equal(Enumerable.Repeat(left, left == "" ? 0 : 5), Model.Chunks.Select(c => c.DefId));
			}
		}

		[Fact]
		public void RevealedFishGetAMarkerUntilCaught()
		{
			Scene();
			Enter();
			CatchableView fish = FreeFish();
			Use("radar", ScreenOf(fish));
			// Revealing one fish creates exactly one marker, and that marker tracks the fish.
			RevealedFishMarker marker = Object.FindObjectsOfType<RevealedFishMarker>().Single();
			Assert.Same(fish, marker.TrackedTarget);
			Animation clips = marker.gameObject.GetComponentInChildren<Animation>(true);
			Assert.Equal("UI_Anim_FishMarker_Intro", clips.PlayedClips.Last());
			// The marker is placed through the NGUI camera over the fish's pond-camera position,
			// so their screen x values agree to three decimals.
			Assert.Equal(ScreenOf(fish).x, ui.WorldToScreenPoint(marker.transform.position).x, 3);
			// GetFishTypeState gives the marker's state string for each of the three fish defs.
			Assert.Equal(new[] { "1:1fish", "1:manybonus", "1:manyfish" }, new[] { "fish-salmon", "fish-goldfish", "fish-minnow" }.Select(id => marker.GetFishTypeState(ItemManager.GetItemDef<FishItemDef>(id))));

			// The tooltip's second label is the body, localized from the fish id plus "-tooltip".
			Assert.Equal("bodyLabel: " + LocalizationUtils.Get(fish.CatchableVO.FishId + "-tooltip"), Tooltip(marker)[1]);

			// Catching the revealed fish plays the outro, and after 15 frames the marker is gone.
			Use("net", ScreenOf(fish));
			Assert.Equal("UI_Anim_FishMarker_Outro", clips.PlayedClips.Last());
			EngineLoop.Run(15);
			Assert.Empty(Object.FindObjectsOfType<RevealedFishMarker>());
		}

		[Fact]
		public void SlotsShowCountsBuyMoreAndTooltips()
		{
			Scene();
			Enter();
			// Three nets are owned at the start.
			Assert.Equal("3", Part<TextMeshPro>("net").text);
			Assert.False(Part<TextMeshPro>("hook").gameObject.activeSelf);
			// The hook has no count and shows its buy button instead, because none are owned.
			Assert.True(Part<UIButton>("hook").gameObject.activeSelf);
			// The locked dynamite shows neither a count nor the buy button.
			Assert.Equal((false, false), (Part<TextMeshPro>("dynamite").gameObject.activeSelf, Part<UIButton>("dynamite").gameObject.activeSelf));
			// The empty hook slot gives nothing to drag. The press brings up the single
			// FishingShopMenu, which is tapped next.
			Assert.Null(Pick("hook", Water));
			Game.Tap(Object.FindObjectsOfType<FishingShopMenu>().Single().transform.Find("buyButton"));
			EngineLoop.Run(30);
			// After buying, the hook shows a count of 1 and its buy button is hidden.
			Assert.Equal("1", Part<TextMeshPro>("hook").text);
			Assert.False(Part<UIButton>("hook").gameObject.activeSelf);
			Assert.Equal(new[] { "headerLabel: Net", "bodyLabel: Catches the fish in its circle." }, Tooltip(Slot("net")));
			Assert.Equal(new[] { "headerLabel: Dynamite", "bodyLabel: Unlocks at level 2" }, Tooltip(Slot("dynamite")));
		}

		[Fact]
		public void TheVideoPlaysOnTheFirstVisitOnly()
		{
			Scene();
			FishingAction action = Enter(false);
			// Enter was told not to close the video, so it is closed here and the play is counted
			// once.
			Game.Tap(Object.FindObjectsOfType<FTUEVideoModal>().Single().transform.Find("closeButton"));
			Assert.Empty(Object.FindObjectsOfType<FTUEVideoModal>());
			Assert.Equal(1, ActionTracker.GetTrackCount("ftue-video-played.Fishing"));
			Tap(action, "exitButton");
			// On the second entry no video modal appears.
			Enter(false);
			Assert.Empty(Object.FindObjectsOfType<FTUEVideoModal>());
		}

		[Fact]
		public void HowToFishShowsThePopup()
		{
			Scene();
			FishingAction action = Enter();
			Tap(action, "howToFishButton");
			// The generic popup's labels appear in the order that Game.Shown lists them.
			Assert.Equal(new[] { "button1/label: OK", "titleLabel: How to Fish", "bodyLabel: Drag a tool onto the pond to use it." }, Game.Shown("UIRoot/generic/"));
		}

		[Fact]
		public void LeavingByBackKeyRestoresTheWorldAndFeedingTakesOver()
		{
			Scene();
			Enter();
			// The back key leaves fishing: the state returns to IdleAction, and the pond camera,
			// the fishing UI and the catchables are all gone.
			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.Step();
			Assert.IsType<IdleAction>(Game.World.ActionStateMachine.CurrentState);
			Assert.Empty(Game.Shown("UIRoot/generic/"));
			Assert.False(pond.FishingCamera.gameObject.activeSelf);
			Assert.Empty(Object.FindObjectsOfType<FishingUI>());
			Assert.Empty(Object.FindObjectsOfType<CatchableView>());
			// Enter again, then leave by the feeding menu button instead, which switches straight
			// to ManageFeedingBuildingAction.
			Tap(Enter(), "feedingMenuButton");
			Assert.IsType<ManageFeedingBuildingAction>(Game.World.ActionStateMachine.CurrentState);
			Assert.False(pond.FishingCamera.gameObject.activeSelf);
			// The world camera looks at the feeding building; the fishing cat is back at its marker in the world, idle.
			Vector3 feeding = WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(BuildingManager.FeedingBuilding.transform.position);
			Assert.Equal("cattery", BuildingManager.FeedingBuilding.Model.Id);
			// The feeding building sits at the centre of the screen, to within 1 pixel.
			Assert.Equal(Screen.width / 2f, feeding.x, 1);
			Assert.Equal(Screen.height / 2f, feeding.y, 1);
			Kitty.Characters.Character cat = Kitty.Characters.CharacterManager.GetCharacter("fishingcat");
			// The fishing cat is reparented from the pond back to the current world.
			Assert.Same(WorldManager.CurrentWorld.transform, cat.transform.parent);
			Assert.Equal("idle", cat.GetComponentInChildren<Animation>().PlayedClips.Last());
		}

		[Fact]
		public void ALaterVisitFindsTheSavedPond()
		{
			Scene();
			FishingAction action = Enter();
			CatchableView caught = FreeFish();
			string caughtGuid = caught.Guid;
			int caughtChunk = caught.ChunkIndex;
			Use("net", ScreenOf(caught));
			CatchableView revealed = FreeFish();
			string revealedGuid = revealed.Guid;
			int revealedChunk = revealed.ChunkIndex;
			Use("radar", ScreenOf(revealed));
			string fishId = revealed.CatchableVO.FishId;
			// Leaving through OnExitPressed saves the pond, so the next Enter rebuilds it from
			// saved state.
			action.FishingView2D.OnExitPressed();
			action = Enter();
			CatchableView[] fish = Object.FindObjectsOfType<CatchableView>();
			// Different chunks can share a def and so repeat a guid, which is why a fish is
			// identified by its guid and chunk index together.
			Assert.DoesNotContain(fish, c => c.Guid == caughtGuid && c.ChunkIndex == caughtChunk);
			Assert.Equal(fishId, fish.Single(c => c.Guid == revealedGuid && c.ChunkIndex == revealedChunk).CatchableVO.FishId);
			// The paddle gets only 3 frames, so the exit below starts while the boat is still
			// moving.
			Use("paddle", Water, 3);
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			// The console is captured around the exit, and the assertion requires that no
			// exception text was written.
			Console.SetOut(log);
			action.FishingView2D.OnExitPressed();
			EngineLoop.Run(90);
			// The console output is restored before asserting, so later output goes to the console
			// again.
			Console.SetOut(console);
			Assert.DoesNotContain("Exception", log.ToString());
			Enter();
			// The paddle's move was saved even though fishing was left part way through it.
			Assert.Equal(20f, Model.Distance);
			Use("paddle", Water, 90);
			Assert.Equal(40f, Model.Distance);
		}

		[Fact]
		public void TheAssetListHoldsEachPondAssetOnceAndTheHud()
		{
			// Booting is enough here; the asset list comes from the config alone.
			Game.Boot();
			// Each pond asset appears once however many chunks use it, followed by the HUD prefab.
			Assert.Equal(new[] { "fishing-fishspot", "fishing-rock", "FishingUI" }, FishingController.GetAllAssets(KittyDataManager.Config));
		}
	}
}
