using Core;
using Kitty.Events;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A menu for a world object, built once with the world UI: hidden until EnableMenu, hidden again
	/// by DisableMenu. The object's transform is kept while the menu is shown.
	/// </summary>
	public abstract class BuildingMenu : MonoBehaviour
	{
		protected Transform placeableTransform;

		/// <summary>
		/// True while the menu plays its close; a new EnableMenu must wait.
		/// </summary>
		public bool MenuDisabling { get; protected set; }

		public virtual void Init()
		{
			gameObject.SetActive(false);
		}

		protected void Enable(Transform placeableTransform)
		{
			this.placeableTransform = placeableTransform;
			gameObject.SetActive(true);
			GlobalEventDispatcher.DispatchEvent(EventTypes.BUILDING_MENU_ENABLED, this);
		}

		public virtual void DisableMenu(bool immediate = false)
		{
			placeableTransform = null;
			gameObject.SetActive(false);
		}

		public virtual void Dispose()
		{
			placeableTransform = null;
		}
	}
}
