using Core;
using Kitty.Events;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A menu for a world object, built once with the world UI: hidden until EnableMenu, hidden again
	/// by DisableMenu, which plays a short close (MenuDisabling) unless immediate. The object's transform is
	/// kept while the menu is shown; the title names the object.
	/// </summary>
	public abstract class BuildingMenu : MonoBehaviour
	{
		private const float CLOSE_SECONDS = 0.2f;

		[SerializeField] protected TextMeshPro titleLabel;

		protected Transform placeableTransform;

		/// <summary>
		/// True while the menu plays its close; a new EnableMenu must wait.
		/// </summary>
		public bool MenuDisabling { get; protected set; }

		public virtual void Init()
		{
			gameObject.SetActive(false);
		}

		protected void Enable(Transform placeableTransform, string title)
		{
			LeanTween.cancel(gameObject);
			MenuDisabling = false;
			transform.localScale = Vector3.one;
			this.placeableTransform = placeableTransform;
			titleLabel.text = title;
			gameObject.SetActive(true);
			GlobalEventDispatcher.DispatchEvent(EventTypes.BUILDING_MENU_ENABLED, this);
		}

		public virtual void DisableMenu(bool immediate = false)
		{
			placeableTransform = null;
			if (immediate || !gameObject.activeSelf)
			{
				LeanTween.cancel(gameObject);
				MenuDisabling = false;
				gameObject.SetActive(false);
				return;
			}
			MenuDisabling = true;
			LeanTween.value(gameObject, 1f, 0f, CLOSE_SECONDS).setOnUpdate(scale => transform.localScale = new Vector3(scale, scale, 1f)).setOnComplete(() =>
			{
				MenuDisabling = false;
				gameObject.SetActive(false);
			});
		}

		public virtual void Dispose()
		{
			LeanTween.cancel(gameObject);
			placeableTransform = null;
		}
	}
}
