/*
 * Shows a smoothed frame time and frame rate in an immediate-mode GUI box. The box is toggled with
 * ToggleDisplay or ShowDisplay and closed with its X button. Update keeps a moving average of
 * Time.deltaTime every frame, even while the box is hidden, so the numbers have settled by the
 * time it is shown. OnGUI draws only while showDisplay is true.
 */
using UnityEngine;

namespace Kitty.Utils
{
	public class ProfilerDisplay : MonoBehaviour
	{
		private float deltaTime;
		private float framesPerSecond;
		private float frameMilliseconds;
		private int numVisibleObjects;
		private bool showDisplay;

		public ProfilerDisplay()
		{
		}

		public void Update()
		{
			// Moves 10% of the way toward the latest frame time. Example: an average of 0.02 with
			// a new frame of 0.03 becomes 0.021, which shows 21 ms and about 47.6 fps.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

			frameMilliseconds = deltaTime * 1000.0f;
			framesPerSecond = 1.0f / deltaTime;
		}

		private void OnGUI()
		{
			if(!showDisplay)
			{
				return;
			}

			int w = Screen.width;
			int h = Screen.height;

			GUIStyle style = new GUIStyle();

			float centerWidth = w / 2.0f;
			float centerHeight = h / 1.5f;
			// The box is half the screen's width and two thirds of its height, centred, and the
			// label is inset 10 px right and 30 px down from its corner.
			Rect box = new Rect(w / 2 - centerWidth / 2.0f, h / 2 - centerHeight / 2.0f, centerWidth, centerHeight);
			Rect rect = new Rect(box);
			rect.x += 10;
			rect.y += 30;

			style.alignment = TextAnchor.UpperLeft;
			style.fontSize = 15;
			style.normal.textColor = new Color(0.0f, 1.0f, 0.0f, 1.0f);
			// Argument 1, the fps, prints with no decimals, and argument 0, the ms, prints with
			// one.
			string labelMsg = string.Format("({1:0.} fps) {0:0.0} ms/frame", frameMilliseconds, framesPerSecond);

			GUI.Box(box, "Profiler Stats");
			GUI.Label(rect, labelMsg, style);

			GUIStyle btnStyle = new GUIStyle();
			btnStyle.alignment = TextAnchor.UpperRight;
			btnStyle.fontSize = 45;

			// The square button is fontSize pixels on a side and sits in the box's top-right
			// corner.
			Rect btnRect = new Rect(box.x + box.width - btnStyle.fontSize, box.y, btnStyle.fontSize, btnStyle.fontSize);
			btnStyle.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);

			if(GUI.Button(btnRect, "X", btnStyle))
			{
				ShowDisplay = false;
			}
		}

		public void ToggleDisplay()
		{
			showDisplay = !showDisplay;
		}

		public bool ShowDisplay
		{
			get
			{
				return showDisplay;
			}
			set
			{
				showDisplay = value;
			}
		}
	}
}
