/*
 * Assigns rising depths to panels as they are added and places the veil one depth below the most
 * recently added panel that asked for it. Init must run first to set the foreground that the first
 * panel stacks on and the veil to manage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Orders the UI panels: added panels stack above the foreground, and the veil sits just under the
	/// top panel that asked for it.
	/// </summary>
	public static class PanelManager
	{
		private static UIPanel background;
		private static UIPanel foreground;
		private static UIPanel overlay;
		private static UIPanel veil;
		private static readonly List<UIPanel> panels = new List<UIPanel>();
		private static readonly List<UIPanel> veiledPanels = new List<UIPanel>();

		public static void Init(UIPanel backgroundPanel, UIPanel foregroundPanel, UIPanel overlayPanel, UIPanel veilPanel)
		{
			background = backgroundPanel;
			foreground = foregroundPanel;
			overlay = overlayPanel;
			veil = veilPanel;
			panels.Clear();
			veiledPanels.Clear();
			UpdateVeil();
		}

		public static void AddPanel(UIPanel panel, bool useVeil = false, bool modal = false)
		{
			// Removing first lets a re-added panel move to the top instead of appearing twice.
			RemovePanel(panel);
			UIPanel top = panels.Count > 0 ? panels[panels.Count - 1] : foreground;
			// Steps of 2 leave the depth between panels free for the veil. For example, with
			// foreground depth 10, panels get 12 and 14; veiling the second puts the veil at 13.
			panel.depth = (top != null ? top.depth : 0) + 2;
			panels.Add(panel);
			if (useVeil)
			{
				veiledPanels.Add(panel);
			}
			UpdateVeil();
		}

		public static void RemovePanel(UIPanel panel)
		{
			panels.Remove(panel);
			veiledPanels.Remove(panel);
			UpdateVeil();
		}

		private static void UpdateVeil()
		{
			// Without a veil panel, veiled panels are still tracked but nothing is shown.
			if (veil == null)
			{
				return;
			}
			veil.gameObject.SetActive(veiledPanels.Count > 0);
			if (veiledPanels.Count > 0)
			{
				veil.depth = veiledPanels[veiledPanels.Count - 1].depth - 1;
			}
		}
	}
}
