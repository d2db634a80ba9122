/*
 * Unity component that shows an item's icon and a count. Setting ItemId asks ItemManager for the
 * icon asset key and hands it to the async texture, and setting Quantity writes the number into
 * the label.
 */
using Kitty.Managers;
using TMPro;
using UnityEngine;

namespace Kitty.UI.Items
{
	/// <summary>
	/// An item's icon with an optional quantity label.
	/// </summary>
	public class ItemIcon : MonoBehaviour
	{
		[SerializeField] private UIAsyncTexture icon;
		[SerializeField] private TextMeshPro quantityLabel;

		private string itemId;
		private int quantity;

		public string ItemId
		{
			get { return itemId; }
			set
			{
				itemId = value;
				icon.TextureAssetId = ItemManager.GetIconAssetKey(itemId);
			}
		}

		public int Quantity
		{
			get { return quantity; }
			set
			{
				quantity = value;
				quantityLabel.text = quantity.ToString();
			}
		}
	}
}
