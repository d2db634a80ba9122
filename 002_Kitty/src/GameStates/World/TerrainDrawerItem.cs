/*
 * One selectable entry in the terrain drawer. Init stores the item and prefab definitions and
 * finds the child widgets by path. It then either shows the fixed "none" icon and label, when
 * either definition is null, or calls UpdateView. UpdateView sets the lock, icon, name and cost
 * display from the player's level and currency balances, and records the result in a
 * PurchasableState. Clicks are passed to ItemSelectedEvent subscribers, and EnableSelection
 * switches the button on or off. The widget fields are only filled by Init, so it must run before
 * UpdateView or EnableSelection.
 */
using System;
using Core;
using Kitty.Ads;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI;
using Kitty.UI.Screens;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
    public class TerrainDrawerItem : MonoBehaviour
    {
        private const string NoneIcon = "NoneIcon";
        private const string NoneLabelId = "none";
        
        private Transform cachedTransform;
        private CellTypePrefabDef cellTypePrefabDef;
        private TerrainItemDef terrainItemDef;

        private UISprite lockSprite;
        private UISprite costIconSprite;
        private UITexture costIconTexture;
        private UITexture iconTexture;
        private UILabel costValueLabel;
        private UILabel itemName;
        private UIButton clickHandlerButton;

        public Action<TerrainDrawerItem> ItemSelectedEvent = delegate { };

        private PurchasableState state = new PurchasableState();
        /// <summary>
        /// Description holds the message for why the item can't be bought; a level message set
        /// first is not overwritten by a currency message.
        /// </summary>
        private class PurchasableState
        {
            public string Description;
            public bool Unlocked = true;
            public bool CanAfford = true;
        }

        public void Init(TerrainItemDef terrainItemDef, CellTypePrefabDef cellTypePrefabDef)
        {
            cachedTransform = transform;
            this.terrainItemDef = terrainItemDef;
            this.cellTypePrefabDef = cellTypePrefabDef;

            lockSprite = cachedTransform.FindChildComponent<UISprite>("Lock");
            clickHandlerButton = GetComponent<UIButton>();
            iconTexture = cachedTransform.FindChildComponent<UITexture>("Icon");
            itemName = cachedTransform.FindChildComponent<UILabel>("Name");
            costIconTexture = cachedTransform.FindChildComponent<UITexture>("RequirementsContainer/IconTexture");
            costIconSprite = cachedTransform.FindChildComponent<UISprite>("RequirementsContainer/IconSprite");
            costValueLabel = cachedTransform.FindChildComponent<UILabel>("RequirementsContainer/RequirementValue");
            // Cost widgets start hidden and empty; only UpdateView re-enables the sprite, and
            // nothing here re-enables the texture.
            costIconTexture.enabled = false;
            costIconSprite.enabled = false;
            costValueLabel.text = string.Empty;

            // Either definition being null makes this the "none" item; UpdateView returns at once
            // for it, so this state never changes.
            if (terrainItemDef == null || cellTypePrefabDef == null)
            {
                // None item
                lockSprite.enabled = false;
                state.Unlocked = true;
                
                transform.FindChildComponent<UITexture>("Icon").mainTexture = Core.AssetManager.AssetManager.Instance.Get<UnityEngine.Texture>(NoneIcon);
                transform.FindChildComponent<UILabel>("Name").text = Kitty.Utils.LocalizationUtils.Get(NoneLabelId);
                return;
            }

            UpdateView();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Update item view
        /// </summary>
        public void UpdateView()
        {
            if (terrainItemDef == null || cellTypePrefabDef == null)
            {
                return;
            }
            
            var model = PlayerModel.Instance;
            // Unlock or lock
            if (model.Level >= terrainItemDef.AccountLevelRequired)
            {
                lockSprite.enabled = false;
                state.Unlocked = true;
            }
            else
            {
                state.Unlocked = false;
                state.Description = Kitty.Utils.LocalizationUtils.Get("level-required-for-purchase", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "{ACCOUNT_LEVEL}", terrainItemDef.AccountLevelRequired.ToString() }
                });
            }

            iconTexture.mainTexture = Core.AssetManager.AssetManager.Instance.Get<UnityEngine.Texture>(cellTypePrefabDef.IconAssetId);
            itemName.text = Kitty.Utils.LocalizationUtils.Get(terrainItemDef.DisplayNameId);

            // A gem cost takes precedence; the coin cost is shown only when the gem cost is 0.
            // When both are 0, CanAfford keeps its earlier value.
            if (terrainItemDef.GemCost > 0)
            {
                costIconSprite.spriteName = "Gem";
                costIconSprite.enabled = true;
                costValueLabel.text = terrainItemDef.GemCost.ToString();
                
                int premiumCurrency = model.CurrencyBalance("premium");
                // E.g. GemCost 50 with a balance of 30 turns the label red and, if unlocked, puts
                // 20 in the description.
                if (premiumCurrency < terrainItemDef.GemCost)
                {
                    costValueLabel.color = Color.red;
                    state.CanAfford = false;

                    if (state.Unlocked)
                    {
                        state.Description = Kitty.Utils.LocalizationUtils.Get("hard-currency-required-for-purchase", new System.Collections.Generic.Dictionary<string, string>
                        {
                            { "{HARD_CURRENCY_AMOUNT}", (terrainItemDef.GemCost - premiumCurrency).ToString() },
                            { "{HARD_CURRENCY}", Kitty.Utils.LocalizationUtils.Get("hard-currency") }
                        });
                    }
                }
                else
                {
                    // The color is reset because an earlier call may have turned it red.
                    costValueLabel.color = Color.white;
                    state.CanAfford = true;
                }
            }
            else if (terrainItemDef.CoinCost > 0)
            {
                costIconSprite.spriteName = "Coin";
                costIconSprite.enabled = true;
                costValueLabel.text = terrainItemDef.CoinCost.ToString();
                
                int softCurrency = model.CurrencyBalance("soft");
                if (softCurrency < terrainItemDef.CoinCost)
                {
                    costValueLabel.color = Color.red;
                    state.CanAfford = false;

                    if (state.Unlocked)
                    {
                        var softName = Kitty.Utils.LocalizationUtils.Get("soft-currency");
                        state.Description = Kitty.Utils.LocalizationUtils.Get("soft-currency-required-for-purchase", new System.Collections.Generic.Dictionary<string, string>
                        {
                            { "{SOFT_CURRENCY_AMOUNT}", (terrainItemDef.CoinCost - softCurrency).ToString() },
                            { "{SOFT_CURRENCY}", softName }
                        });
                    }
                }
                else
                {
                    costValueLabel.color = Color.white;
                    state.CanAfford = true;
                }
            }
        }

        /// <summary>
        /// Can enable or disable the buttons. Used to prevent more than one item 
        /// being selected at a time
        /// </summary>
        /// <param name="enable">Enable or diable</param>
        public void EnableSelection(bool enable)
        {
            // Turns the UIButton's isEnabled flag on or off.
            clickHandlerButton.isEnabled = enable;
        }

        public void OnItemClicked()
        {
            ItemSelectedEvent(this);
        }

        public TerrainItemDef TerrainItemDef
        {
            get
            {
                return terrainItemDef;
            }
        }

        public CellTypePrefabDef CellTypePrefabDef
        {
            get
            {
                return cellTypePrefabDef;
            }
        }
    }
}
