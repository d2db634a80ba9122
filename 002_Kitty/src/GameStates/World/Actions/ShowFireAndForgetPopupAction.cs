using Kitty.DataModel;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// Shows the popup named by the data's "popupId" with the data; when it closes, each of the data's
	/// "claimedRewards" flies to its counter (which applies it), and the action completes.
	/// </summary>
	public class ShowFireAndForgetPopupAction : BaseAction
	{
		public ShowFireAndForgetPopupAction()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			handlesInput = false;
			PopupManager.Queue.Push(stateData.Get<string>("popupId"), popup => OnPopupClosed(), popup => OnPopupClosed(), stateData);
		}

		private void OnPopupClosed()
		{
			ClaimedLootModel[] claimedRewards = stateData.Get<ClaimedLootModel[]>("claimedRewards");
			if (claimedRewards != null)
			{
				foreach (ClaimedLootModel reward in claimedRewards)
				{
					LootManager.CreateTweeningLootDoober(reward.Context, reward.Loot.ItemId, reward.Loot.Count, Vector3.zero);
				}
			}
			Complete();
		}
	}
}
