using System.Collections.Generic;
using Kitty.DataModel;
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;
using Kitty.UI;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The contents of a storage building, for goods ("goods") or building materials ("build-mat"): the fill
	/// against the player's capacity and one line per item held. Init takes the callback run when it is hidden.
	/// </summary>
	public class StorageBuildingMenu : BaseMenu
	{
		public const string ASSET_ID = "StorageBuildingMenu";

		public class ShowArguments
		{
			public BaseBuilding Building;
			public string StorageType;
		}

		[SerializeField] private TextMeshPro titleLabel;
		[SerializeField] private TextMeshPro fillLabel;
		[SerializeField] private TextMeshPro contentsLabel;

		private ShowArguments showArguments;

		public void EnableMenu(ShowArguments showArguments)
		{
			this.showArguments = showArguments;
			titleLabel.text = LocalizationUtils.Get(showArguments.Building.Def.DisplayNameId);
			int capacity = showArguments.StorageType == "goods" ? PlayerModel.Instance.GoodsStorageCapacity : PlayerModel.Instance.BuildingMaterialsStorageCapacity;
			fillLabel.text = LocalizationUtils.Get("n-of-m", new Dictionary<string, string>
			{
				{ "{NUMERATOR}", InventoryManager.GetStorageInventoryCount(showArguments.StorageType).ToString() },
				{ "{DENOMINATOR}", capacity.ToString() }
			});
			List<string> lines = new List<string>();
			foreach (ItemDef def in ItemManager.GetItemDefs<ItemDef>())
			{
				long count = InventoryManager.InventoryItemCount(def.Id);
				if (def.StorageType == showArguments.StorageType && count > 0)
				{
					lines.Add(LocalizationUtils.Get(def.DisplayNameId) + " x" + count);
				}
			}
			contentsLabel.text = string.Join("\n", lines);
			Show();
		}
	}
}
