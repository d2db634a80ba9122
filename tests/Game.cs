using System;
using System.Linq;
using System.Reflection;
using Example;
using Kitty.GameStates;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.Managers;
using Kitty.UI.Popup;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kitty.Tests
{
	/// <summary>
	/// Boots the game as the example does (a fresh engine, the start object, frames): Boot until the world is
	/// entered and its intro has handed over to IdleAction, BootLanding until Landing is done (the world then loads).
	/// </summary>
	public static class Game
	{
		public static WorldState World
		{
			get { return KittyGameStateController.Instance.CurrentState as WorldState; }
		}

		public static void Boot()
		{
			Reset();
			Host.Boot();
			RunUntil(() => World != null && World.ActionStateMachine.CurrentState is IdleAction);
		}

		public static void BootLanding()
		{
			Reset();
			Host.Boot();
			LandingState landing = null;
			RunUntil(() => (landing = landing ?? KittyGameStateController.Instance.CurrentState as LandingState) != null && landing.Stage == "done");
		}

		public static void Reset()
		{
			// The world is left as its exit button does, so its model subscriptions end with it.
			if (World != null && World.Container != null)
			{
				World.Container.OnExitClicked();
			}
			// Popups left queued close before the engine's reset, which takes the views shown on closing with it.
			while (PopupManager.Queue.Current != null)
			{
				PopupManager.Queue.Current.Close(0);
			}
			EngineLoop.Reset();
			gs.GS.Reset();
		}

		/// <summary>What the host does on an object: a touch held for frames, a drag by dx, dy pixels, text typed into it.</summary>
		public static void Tap(Component target, int frames = 5) { Host.Drag(target.gameObject, 0, 0, frames); }

		/// <summary>A tap on the object at path below a view.</summary>
		public static void Tap(Component on, string path) { Tap(on.transform.Find(path)); }

		public static void Drag(Component target, float dx, float dy) { Host.Drag(target.gameObject, dx, dy); }

		public static void Type(Component field, string text) { Host.Type(field.gameObject, text); }

		/// <summary>The pointer down or up at a screen point for one frame.</summary>
		public static void Pointer(Vector2 at, bool down)
		{
			EngineLoop.SetPointer(at, down);
			EngineLoop.Step(Host.FrameSeconds);
		}

		/// <summary>The pointer held down on the object for frames (past a long press); the point, for the release.</summary>
		public static Vector2 Hold(Component target, int frames = 16)
		{
			Vector2 at = Host.ScreenPoint(target.gameObject);
			Pointer(at, true);
			EngineLoop.Run(frames, Host.FrameSeconds);
			return at;
		}

		/// <summary>Taps the button of that name on the popup shown ("button1", "button2"; the level-up's "button").</summary>
		public static void TapPopupButton(string button)
		{
			Tap(UnityEngine.Object.FindObjectsOfType<BasePopup>().Single().transform.Find(button));
		}

		/// <summary>What a dump shows under the path: "rest of the path: text" per active label.</summary>
		public static string[] Shown(string path)
		{
			return Host.Dump().Where(l => l.StartsWith(path)).Select(l => l.Substring(path.Length)).ToArray();
		}

		/// <summary>A component's field, found up its class chain: the prefab's serialized data a test reads.</summary>
		public static T Field<T>(object target, string name)
		{
			return (T)FieldOf(target, name).GetValue(target);
		}

		/// <summary>Sets a component's field, as the scene data would.</summary>
		public static void Serialize(object target, string name, object value)
		{
			FieldOf(target, name).SetValue(target, value);
		}

		static FieldInfo FieldOf(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null) return f;
			}
			throw new MissingFieldException(name);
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
