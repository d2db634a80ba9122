/*
 * Spawns the fishing particle effects for the scene and is reached through the static Instance.
 * Each Play method clones a serialized particle system, activates it, parents it under the given
 * transform and places it at the given world position.
 */
using UnityEngine;

namespace Kitty.GameStates.World.Fishing
{
	public class FishingFXContainer : MonoBehaviour
	{
		public static FishingFXContainer Instance { get; private set; }

		[SerializeField]
		private ParticleSystem bigSploosh;

		[SerializeField]
		private ParticleSystem rocksExplode;

		[SerializeField]
		private ParticleSystem ripple;

		/// <summary>
		/// Instance stays null until Start has run on this component.
		/// </summary>
		private void Start()
		{
			Instance = this;
		}

		public void PlayBigSploosh(Vector3 position, Transform parent)
		{
			ParticleSystem effect = Object.Instantiate(bigSploosh);
			effect.gameObject.SetActive(true);
			// Parented without keeping its world position and then given an explicit world
			// position, so the effect appears at position whatever the parent's transform.
			effect.transform.SetParent(parent, false);
			effect.transform.position = position;
		}

		public void PlayRocksExplode(Vector3 position, Transform parent)
		{
			ParticleSystem effect = Object.Instantiate(rocksExplode);
			effect.gameObject.SetActive(true);
			effect.transform.SetParent(parent, false);
			effect.transform.position = position;
		}

		public void PlayRipple(Vector3 position, Transform parent)
		{
			ParticleSystem effect = Object.Instantiate(ripple);
			effect.gameObject.SetActive(true);
			effect.transform.SetParent(parent, false);
			effect.transform.position = position;
		}
	}
}
