/*
 * Exposes the most recently awakened world camera through a static property and lazily gets, or
 * adds, its Camera component.
 */
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The camera that looks at the world: the scene's.
	/// </summary>
	public class WorldCamera : MonoBehaviour
	{
		private static WorldCamera activeInstance;

		private Camera cachedCamera;

		public static WorldCamera ActiveInstance
		{
			get { return activeInstance; }
		}

		public Camera Camera
		{
			get
			{
				// The component is looked up once and cached; if the object has none, one is
				// added.
				if (cachedCamera == null)
				{
					cachedCamera = GetComponent<Camera>();
					if (cachedCamera == null)
					{
						cachedCamera = gameObject.AddComponent<Camera>();
					}
				}
				return cachedCamera;
			}
		}

		void Awake()
		{
			// The last one to awake wins; OnDestroy clears the static only if no newer one took
			// over.
			activeInstance = this;
		}

		void OnDestroy()
		{
			if (activeInstance == this)
			{
				activeInstance = null;
			}
		}
	}
}
