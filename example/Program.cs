// The host's part: what Unity does for the scene's start object. It makes the start object, runs the stand-in
// frame loop and reads an input script, one command a line (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Fishing;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			Host.Boot();
			string line;
			while ((line = input.ReadLine()) != null)
			{
				try
				{
					if (!Host.Run(line) || EngineLoop.QuitRequested)
					{
						break;
					}
				}
				catch (ArgumentException e)
				{
					Console.WriteLine(line + ": " + e.Message);
				}
			}
			return 0;
		}
	}

	public static class Host
	{
		public const float FrameSeconds = 1f / 30f;

		// The scene: the NGUI camera, the world camera looking straight down on the town (the ground grid and the
		// row of buildings on it at z 12, x -10..12 in view, the screen's centre over the free cell (1, 0)),
		// the fishing pond's root with its camera above the water, and the object holding the game's start component.
		public static GameObject Boot()
		{
			Camera ui = new GameObject("UICamera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
			ui.orthographic = true;
			ui.orthographicSize = Screen.height / 2f;
			Camera world = new GameObject("Main Camera", typeof(Camera), typeof(WorldCamera)).GetComponent<Camera>();
			world.orthographic = true;
			world.orthographicSize = 14f;
			world.transform.position = new Vector3(1.5f, 20f, 0.5f);
			world.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			Transform pondCamera = EngineLoop.CreatePlaceholder("FishingView3D", false).GetComponent<FishingRoot>().FishingCamera.transform;
			pondCamera.position = new Vector3(0f, 20f, 0f);
			pondCamera.rotation = Quaternion.Euler(90f, 0f, 0f);
			pondCamera.gameObject.SetActive(false);
			return new GameObject("Main", typeof(Kitty.KittyMain));
		}

		static Vector2 pressedAt;

		// Runs one script command; false on quit.
		public static bool Run(string line)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return true;
			}
			switch (words[0])
			{
				case "frames":
					EngineLoop.Run(int.Parse(words[1]), FrameSeconds);
					break;
				case "send":
					Console.WriteLine("> " + Send(words[1], words[2], words.Skip(3).ToArray()));
					break;
				case "tap":
					Drag(words[1], 0, 0, words.Length > 2 ? int.Parse(words[2]) : 5);
					break;
				case "drag":
					Drag(words[1], float.Parse(words[2]), float.Parse(words[3]));
					break;
				case "press":
				case "release":
					// The touch stays down over the frames that follow, until release.
					pressedAt = words[0] == "press" ? (Vector2)ScreenPoint(FindByName(words[1])) : pressedAt;
					EngineLoop.SetPointer(pressedAt, words[0] == "press");
					EngineLoop.Step(FrameSeconds);
					break;
				case "type":
					Type(words[1], string.Join(" ", words.Skip(2)));
					break;
				case "key":
					EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					EngineLoop.Step(FrameSeconds);
					break;
				case "dump":
					foreach (string text in Dump())
					{
						Console.WriteLine(text);
					}
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + line);
					break;
			}
			return true;
		}

		// What a button wired in the scene would call: the method on the first active component of that type.
		public static object Send(string typeName, string method, params string[] args)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
			Component target = Object.FindObjectsOfType(type).Cast<Component>().First();
			MethodInfo info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(m => m.Name == method && m.GetParameters().Length == args.Length);
			object[] values = info.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
			return info.Invoke(target, values);
		}

		static object Convert(string text, Type type)
		{
			return type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		// A touch at the screen point of the named object, moved by dx, dy over a few frames (steps).
		public static void Drag(string name, float dx, float dy, int steps = 5)
		{
			Drag(FindByName(name), dx, dy, steps);
		}

		public static void Drag(GameObject target, float dx, float dy, int steps = 5)
		{
			Vector3 start = ScreenPoint(target);
			for (int i = 0; i <= steps; i++)
			{
				EngineLoop.SetPointer(new Vector2(start.x + dx * i / steps, start.y + dy * i / steps), true);
				EngineLoop.Step(FrameSeconds);
			}
			EngineLoop.SetPointer(new Vector2(start.x + dx, start.y + dy), false);
			EngineLoop.Step(FrameSeconds);
		}

		// The named input field is tapped (NGUI selects it) and the text typed on the keyboard.
		public static void Type(string name, string text)
		{
			Type(FindByName(name), text);
		}

		public static void Type(GameObject field, string text)
		{
			Drag(field, 0, 0);
			EngineLoop.TypeText(text);
			EngineLoop.Step(FrameSeconds);
		}

		// Where the object is on the screen: through the UI camera for a UI object (NGUI's widgets and what holds
		// them), else through the camera that shows the world.
		public static Vector3 ScreenPoint(GameObject target)
		{
			bool ui = target.GetComponentInParent<UIRect>() != null || target.GetComponentsInChildren<UIWidget>().Length > 0;
			Vector3 point = (ui ? UICamera.mainCamera : Camera.main).WorldToScreenPoint(target.transform.position);
			if (point.x < 0f || point.y < 0f || point.x > Screen.width || point.y > Screen.height)
			{
				throw new ArgumentException(target.name + " is off the screen (" + point.x + ", " + point.y + ")");
			}
			return point;
		}

		// An object by name or path; name#k is the k-th (from 1) of that name, in the order dump lists them.
		public static GameObject FindByName(string name)
		{
			string[] parts = name.Split('#');
			GameObject found = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
				.Where(g => g.name == parts[0] || Path(g.transform) == parts[0]).ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0);
			if (found == null)
			{
				throw new ArgumentException("no active object named " + name);
			}
			return found;
		}

		// The path and text of every active label.
		public static List<string> Dump()
		{
			List<string> lines = new List<string>();
			foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
			{
				lines.Add(Path(label.transform) + ": " + label.text);
			}
			foreach (TextMeshPro label in Object.FindObjectsOfType<TextMeshPro>())
			{
				lines.Add(Path(label.transform) + ": " + label.text);
			}
			return lines;
		}

		static string Path(Transform t)
		{
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}
	}
}
