using Core;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// Opens the placeable shop; an item picked there closes the shop. It gets the edit events of the
	/// edit panel (rotate, store, cancel, confirm); cancel and the back key end it.
	/// </summary>
	public class AddPlaceableAction : BaseAction
	{
		private PlaceableShopItem selectedItem;

		public override void OnEnter()
		{
			base.OnEnter();
			Owner.Container.ShowPlaceableShop(stateData);
			Owner.Container.PlaceableShop.ShopItemSelectedEvent += OnShopItemSelected;
		}

		public override void OnExit()
		{
			Owner.Container.PlaceableShop.ShopItemSelectedEvent -= OnShopItemSelected;
			if (selectedItem == null)
			{
				Owner.Container.ClosePlaceableShop();
			}
			Owner.Container.HideEditPlaceablePanel();
			base.OnExit();
		}

		public override void OnStateMachineEvent(string e, PropertyContainer data)
		{
			if (e == WorldState.CANCEL_PLACEABLE_EDIT_EVENT)
			{
				Complete();
			}
		}

		public override bool HandleBackButton()
		{
			Complete();
			return true;
		}

		private void OnShopItemSelected(PlaceableShopItem item)
		{
			selectedItem = item;
			Owner.Container.ClosePlaceableShop(true, null);
		}
	}
}
