/*
 * Tests UI helpers on GameObjects built fresh after Game.Reset, outside the booted world. It
 * covers UIStateController switching the snapshots recorded by UIStateElement, and
 * TextWidgetSizeSetter fitting a widget to its text. It also checks that SharedMaterialManager
 * counts references per key, that ProfilerDisplay averages frame times, and that NGUITMProUtils
 * warns on a null panel. Serialize fills private fields the way scene data would, and Field reads
 * them back.
 */
using Kitty.Managers;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Utils;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class UITests
	{
		// Sets a serialized private field, as the scene data would.
		static void Serialize(object target, string field, object value)
		{
			Game.Serialize(target, field, value);
		}

		static object Field(object target, string field)
		{
			return Game.Field<object>(target, field);
		}

		[Fact]
		public void StateControllerAppliesKnownStatesOnly()
		{
			Game.Reset();
			UIStateController controller = new GameObject("Panel").AddComponent<UIStateController>();
			GameObject labelObject = new GameObject("Label", typeof(UILabel));
			labelObject.transform.SetParent(controller.transform, false);
			UILabel label = labelObject.GetComponent<UILabel>();
			UIStateElement element = labelObject.AddComponent<UIStateElement>();
			// The states are matched to snapshot indices by position: "on" is 0 and "off" is 1.
			Serialize(controller, "states", new[] { "on", "off" });
			// A null element is included so that the switch can be seen skipping it.
			Serialize(controller, "elements", new UIStateElement[] { null, element });
			// ResetAll clears the element. Each StateAdded then records the label's current text
			// and active flag as that state's snapshot: "On" and active for 0, "Off" and inactive
			// for 1.
			element.ResetAll();
			label.text = "On";
			element.StateAdded(0);
			label.text = "Off";
			labelObject.SetActive(false);
			element.StateAdded(1);

			controller.ChangeState("on");
			Assert.Equal("on", controller.CurrentStateName);
			Assert.Equal("On", label.text);
			Assert.True(labelObject.activeSelf);
			// An unknown state logs a message and keeps the current state.
			string log = Output.Of(() => controller.ChangeState("missing"));
			Assert.Contains("No State Named: missing", log);
			Assert.Equal("on", controller.CurrentStateName);
			Assert.False(controller.HasState("missing"));
			// A null element is skipped with a warning; the others still switch.
			log = Output.Of(() => controller.ChangeState("off"));
			Assert.Contains("Panel has a null state element", log);
			Assert.Equal("Off", label.text);
			Assert.False(labelObject.activeSelf);
		}

		[Fact]
		public void WidgetTakesTheSizeOfItsText()
		{
			Game.Reset();
			TextWidgetSizeSetter setter = new GameObject("Text").AddComponent<TextWidgetSizeSetter>();
			UIWidget widget = setter.GetComponent<UIWidget>();
			TextMeshPro text = setter.GetComponent<TextMeshPro>();
			TextContainer container = setter.GetComponent<TextContainer>();
			// A new setter starts with a widget of zero size.
			Assert.Equal((0, 0), (widget.width, widget.height));

			text.alignment = TextAlignmentOptions.Center;
			container.size = new Vector2(100f, 50f);
			container.margins = new Vector4(2f, 3f, 4f, 5f);
			text.text = "abc\nd";
			EngineLoop.Step();
			// Quads are fontSize/2 wide and fontSize (36) tall: the longest line spans 3, two lines.
			Assert.Equal((54, 72), (widget.width, widget.height));
			// Center alignment is turned into Midline, with a matching centre pivot and middle
			// anchor.
			Assert.Equal(TextAlignmentOptions.Midline, text.alignment);
			Assert.Equal(UIWidget.Pivot.Center, widget.pivot);
			Assert.Equal(TextContainerAnchors.Middle, container.anchorPosition);
			// The margins are folded into the size: 100 minus 2 minus 4 is 94, and 50 minus 3
			// minus 5 is 42. The margins are then reset to zero.
			Assert.Equal((94f, 42f), (container.size.x, container.size.y));
			Assert.Equal(Vector4.zero, container.margins);

			// Empty text gives a widget of zero size.
			text.text = "";
			setter.SetWidgetToTextSize();
			Assert.Equal((0, 0), (widget.width, widget.height));
		}

		[Fact]
		public void SharedMaterialsAreCountedAndDestroyedOnTheLastDispose()
		{
			Game.Reset();
			Material first = new Material();
			Assert.Same(first, SharedMaterialManager.CreateSharedMaterial("test-glow", first));
			// A second create under the same key returns the first material, ignores the new one
			// and counts another reference.
			Assert.Same(first, SharedMaterialManager.CreateSharedMaterial("test-glow", new Material()));
			Assert.Same(first, SharedMaterialManager.GetSharedMaterialInstance("test-glow"));
			// Two creates and one get make three references, so only the third dispose removes the
			// key.
			SharedMaterialManager.DisposeMaterial("test-glow");
			SharedMaterialManager.DisposeMaterial("test-glow");
			Assert.True(SharedMaterialManager.HasSharedMaterial("test-glow"));
			SharedMaterialManager.DisposeMaterial("test-glow");
			Assert.False(SharedMaterialManager.HasSharedMaterial("test-glow"));
			// The material is destroyed by the end of the frame, after which == null is true.
			EngineLoop.Step();
			Assert.True(first == null);

			// Disposing a key that is no longer held logs an error instead of throwing.
			string log = Output.Of(() => SharedMaterialManager.DisposeMaterial("test-glow"));
			Assert.Contains("[ERROR] Kitty.Utils.DefaultLogger: Attempting to dispose unknown shared material test-glow", log);
			Assert.Null(SharedMaterialManager.GetSharedMaterialInstance("test-glow"));
			Assert.False(SharedMaterialManager.HasSharedMaterial(null));
		}

		[Fact]
		public void DisplayHelpersComputeFrameStats()
		{
			Game.Reset();
			ProfilerDisplay display = new GameObject("Profiler").AddComponent<ProfilerDisplay>();
			// A moving average: 10% of the way to each frame's time.
			EngineLoop.Step(0.1f);
			Assert.Equal(10f, (float)Field(display, "frameMilliseconds"), 3);
			Assert.Equal(100f, (float)Field(display, "framesPerSecond"), 2);
			// After 150 more frames of 100 ms, the average settles near 100 ms, which is 10 fps.
			EngineLoop.Run(150, 0.1f);
			Assert.Equal(10f, (float)Field(display, "framesPerSecond"), 2);

			string log = Output.Of(() => NGUITMProUtils.ResetUIPanelMasking(null));
			Assert.Contains("[WARN] Kitty.Utils.DefaultLogger: NGUITMProUtils uiPanel is null!", log);
		}
	}
}
