/*
 * Shows one league reward as an item icon and a localized quantity taken from a LootEntry, plus a
 * tooltip with the item's display name. UpdateView stores the item id and hooks ShowToolTip onto
 * the tooltip receiver. ShowToolTip later reads that stored id, so UpdateView must run before the
 * tooltip can show anything.
 */
using UnityEngine;
using System.Collections.Generic;
using Kitty.UI;
using Kitty.UI.Tooltips;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Utils;

namespace Kitty.Social.Competitions {
    public class LeagueRewardVH : MonoBehaviour
    {
        [SerializeField]
        UIAsyncTexture itemIcon;

        [SerializeField]
        TMPro.TextMeshPro quantityLabel;

        [SerializeField]
        TooltipReceiver tooltipReciever;

        /// <summary>
        /// Set by UpdateView and read by ShowToolTip; while it is null or empty the tooltip shows
        /// nothing.
        /// </summary>
        string itemId;

        void OnDestroy() {
            itemId = null;
            // Setting the event to null removes the handler attached in UpdateView.
            tooltipReciever.ShowTooltipEvent = null;
        }

        public void UpdateView(LootEntry entry) {
            if(!gameObject.activeSelf){
                gameObject.SetActive(true);
            }

            this.itemId = entry.Id;

            itemIcon.SetTextureAssetId(ItemManager.GetIconAssetKey(entry.Id));
            quantityLabel.text = LocalizationUtils.Get("generic-quantity-prefix", new Dictionary<string, string>{ {"{VALUE}", entry.Amount.ToString()} });

            // Subscribing only when no handler is attached stops repeated UpdateView calls on a
            // reused view from stacking duplicate ShowToolTip handlers.
            if( tooltipReciever.ShowTooltipEvent == null ) {
                tooltipReciever.ShowTooltipEvent += ShowToolTip;
            }
        }

        void ShowToolTip( GameObject target ) {
            if( string.IsNullOrEmpty(itemId) ) {
                return;
            }
            ItemDef def = ItemManager.GetItemDef(itemId);
            var tooltipProperties = new Core.PropertyContainer();
            tooltipProperties.Add("loc_id", def.DisplayNameId);
            TooltipManager.ShowTooltip( TooltipManager.TooltipType.BODY, TooltipManager.TooltipShowSide.TOP, target.transform, tooltipProperties);
        }
    }
}
