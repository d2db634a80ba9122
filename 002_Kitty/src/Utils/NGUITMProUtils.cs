/*
 * Resets the masking of every SetRenderQueue component under a UIPanel. A null panel only logs a
 * warning and returns.
 */
using Kitty.GameStates.World;
using Kitty.Rendering;
using UnityEngine;
using gs;
using gs.log;

namespace Kitty.Utils
{
	public static class NGUITMProUtils
	{



		private static gs.log.Logger logger = LoggerFactory.GetLogger<DefaultLogger>();

		public static void ResetUIPanelMasking(UIPanel uiPanel)
		{
			if (uiPanel == null)
			{
				logger.Warn("NGUITMProUtils uiPanel is null!");
				return;
			}
			
			// The search includes the panel's own object and, by default, only active children.
			foreach(SetRenderQueue setRenderQueue in uiPanel.GetComponentsInChildren<SetRenderQueue>())
			{
				setRenderQueue.ResetUIPanelMasking();
			}
		}
	}
}
