using Kitty.GameStates;
using Kitty.GameStates.World.Doobers;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Sends doobers to the HUD of the world being shown.
	/// </summary>
	public class DooberManager
	{
		/// <summary>How far (UI world units) a start point may be moved at random on each axis.</summary>
		public const float START_POINT_SPREAD = 0.05f;

		private static DooberManager instance;

		public static DooberManager Instance
		{
			get { return instance ?? (instance = new DooberManager()); }
		}

		public static Vector3 RandomizeUIStartPoint(Vector3 startPoint)
		{
			return startPoint + new Vector3(Random.Range(-START_POINT_SPREAD, START_POINT_SPREAD), Random.Range(-START_POINT_SPREAD, START_POINT_SPREAD), 0f);
		}

		public Doober AddTweeningDoober(DooberParams dooberParams)
		{
			GameObject dooberObject = new GameObject("Doober_" + dooberParams.Icon);
			if (WorldViewerUI.Instance != null)
			{
				dooberObject.transform.SetParent(WorldViewerUI.Instance.transform, false);
			}
			Doober doober = dooberObject.AddComponent<Doober>();
			doober.Init(dooberParams);
			return doober;
		}
	}
}
