// The host's part: what Unity does for the scene's start object. It makes the start object, runs the stand-in
// frame loop and reads an input script, one command a line (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
				if (!Host.Run(line) || EngineLoop.QuitRequested)
				{
					break;
				}
			}
			return 0;
		}
	}

	public static class Host
	{
		public const float FrameSeconds = 1f / 30f;

		// The scene: the NGUI camera, the fishing pond's root with its camera above the water, and the object
		// holding the game's start component.
		public static GameObject Boot()
		{
			Camera ui = new GameObject("UICamera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
			ui.orthographic = true;
			ui.orthographicSize = Screen.height / 2f;
			Transform pondCamera = EngineLoop.CreatePlaceholder("FishingView3D", false).GetComponent<FishingRoot>().FishingCamera.transform;
			pondCamera.position = new Vector3(0f, 20f, 0f);
			pondCamera.rotation = Quaternion.Euler(90f, 0f, 0f);
			pondCamera.gameObject.SetActive(false);
			return new GameObject("Main", typeof(Kitty.KittyMain));
		}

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
					Drag(words[1], 0, 0);
					break;
				case "drag":
					Drag(words[1], float.Parse(words[2]), float.Parse(words[3]));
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

		// A touch at the screen point of the named object, moved by dx, dy over a few frames.
		public static void Drag(string name, float dx, float dy)
		{
			GameObject target = FindByName(name);
			Vector3 start = Camera.main.WorldToScreenPoint(target.transform.position);
			const int steps = 5;
			for (int i = 0; i <= steps; i++)
			{
				EngineLoop.SetPointer(new Vector2(start.x + dx * i / steps, start.y + dy * i / steps), true);
				EngineLoop.Step(FrameSeconds);
			}
			EngineLoop.SetPointer(new Vector2(start.x + dx, start.y + dy), false);
			EngineLoop.Step(FrameSeconds);
		}

		public static GameObject FindByName(string name)
		{
			return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).First(g => g.name == name || Path(g.transform) == name);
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
