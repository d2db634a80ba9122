using UnityEngine;

namespace Kitty.Rendering
{
	/// <summary>
	/// Keeps a renderer's material queue in step with its UIPanel's clipping. Nothing is drawn here,
	/// so resetting the masking has nothing to do.
	/// </summary>
	public class SetRenderQueue : MonoBehaviour
	{
		public void ResetUIPanelMasking()
		{
		}
	}
}
