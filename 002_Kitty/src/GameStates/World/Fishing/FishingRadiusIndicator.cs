/*
 * Shows a circular radius marker by scaling and moving a sprite. Active, Radius and Position are
 * write-only.
 */
using UnityEngine;

namespace Kitty.GameStates.World.Fishing
{
	public class FishingRadiusIndicator : MonoBehaviour, IRadiusIndicator
	{
		[SerializeField]
		private SpriteRenderer sprite;

		public bool Active
		{
			set
			{
				sprite.gameObject.SetActive(value);
			}
		}

		public float Radius
		{
			set
			{
				// Scale is reset to one first so that bounds give the sprite's unscaled width.
				// Example: an unscaled width of 2 and a radius of 3 give a diameter of 6 and a
				// scale of 3.
				sprite.transform.localScale = Vector3.one;
				Bounds bounds = sprite.bounds;
				float diameter = value * 2f;
				sprite.transform.localScale = new Vector3(diameter / bounds.size.x, diameter / bounds.size.x, 1f);
			}
		}

		public Vector3 Position
		{
			set
			{
				sprite.transform.position = value + new Vector3(0f, 0.1f, 0f);
			}
		}
	}
}
