/*
 * Shows one crate slot of a turn-in task. It is hidden when there is no bucket or the bucket's
 * size is -1; otherwise it shows a Filled or Empty state with the required quantity. Empty crates
 * show the item icon and keep their button enabled, and filled crates clear the icon and disable
 * the button. OnPressed raises a global event with this view so that listeners can read Index.
 * PlayFillAnimation runs the fill clip with a completion callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Kitty.UI.State;
using Kitty.Utils;
using Kitty.UI;
using Kitty.Managers;
using Kitty.DataModel;
using Kitty.Social.Competitions;
using Kitty.Audio;

namespace Kitty.Social {
    public class TaskCrateVH : MonoBehaviour
    {
        private const string EMPTY = "Empty";
        private const string FILLED = "Filled";

        public const string FILL_CRATE_ANIM = "UI_GuildComp_CrateFill";

        [SerializeField]
        UIStateController crateSC;

        [SerializeField]
        Animation crateAnimation;

        [SerializeField]
        AnimatorProxy animProxy;

        [SerializeField]
        UIAsyncTexture itemIcon;

        [SerializeField]
        TMPro.TextMeshPro quantityLabel;

        [SerializeField]
        UIButton button;

        public int Index {
            get;
            private set;
        }

        public void PlayFillAnimation(System.Action onComplete) {
            // Clearing earlier handlers stops a previous fill request's callback from firing when
            // this clip completes.
            animProxy.ClearAllEvents();
            animProxy.AnimationComplete += delegate(string animation) {
                if(animation == FILL_CRATE_ANIM && onComplete != null) {
                    onComplete();
                }
            };
            crateAnimation.Play(FILL_CRATE_ANIM);
        }

        public void UpdateView(int index, TaskBucket bucket, string itemId) {
            Index = index;
            // A bucket of size -1 is treated the same as a null bucket, and both hide the crate.
            bool visible = bucket != null && bucket.Size!=-1;

            if(gameObject.activeSelf!=visible) {
                gameObject.SetActive(visible);
            }

            if(visible) {
                bool filled = !string.IsNullOrEmpty( bucket.FilledBy );
                crateSC.ChangeState( filled ? TaskCrateVH.FILLED : TaskCrateVH.EMPTY );

                // Disabling the button on filled crates stops them from raising the pressed event.
                this.button.enabled = !filled;
                if( filled ) {
                    this.itemIcon.TextureAssetId = null;
                } else {
                    itemIcon.MaxTweenAlpha = 0;
                    itemIcon.SetTextureAssetId(ItemManager.GetIconAssetKey(itemId));
                }
                // The quantity shows in both states, so a bucket of size 20 fills QUANTITY with
                // 20.
                quantityLabel.text = LocalizationUtils.Get( "quantity-required" , new Dictionary<string, string>{{"{QUANTITY}", bucket.Size.ToString()}} );
            }
        }

        private void OnPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_BUCKET_PRESSED", this);
        }
    }
}
