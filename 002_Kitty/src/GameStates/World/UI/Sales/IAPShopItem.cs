using Kitty.DataModel;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World.UI.Sales
{
	/// <summary>
	/// One pack of the premium-currency shop: its price and gems; its button buys it.
	/// </summary>
	public class IAPShopItem : MonoBehaviour
	{
		public const string ASSET_ID = "IAPShopItem";

		[SerializeField] private TextMeshPro costLabel;
		[SerializeField] private TextMeshPro gemCountLabel;

		private IAPShopMenu menu;

		public IAPDef Def { get; private set; }

		public void Init(IAPDef def, IAPShopMenu menu)
		{
			Def = def;
			this.menu = menu;
			costLabel.text = def.CostString;
			gemCountLabel.text = def.PremiumCurrencyValue.ToString();
		}

		public void OnClick()
		{
			menu.Purchase(Def.Id);
		}
	}
}
