/*
 * Runs the rewarded-video window for one placement as a loop of offer, watch and claim. Init first
 * grants any reward still pending for the placement. Otherwise it fetches the next ad task and
 * previews its loot when an ad is available, or pushes a no-inventory popup that hides the window.
 * The main button starts the fetched ad, and its completion claims the reward through LootManager.
 * It then picks the UI state from whether the ad was fast-forwarded and whether another ad is
 * available, and fetches that next ad. Claimed loot waits in claimedLoot until the next ad starts,
 * which applies it, or until Hide, which sends it toward the reward icon.
 */
using System.Linq;
using UnityEngine;

using gs;

using Core;
using Core.AsyncTasks;

using Kitty.Ads;
using Kitty.Analytics;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Services;
using Kitty.UI;
using Kitty.UI.Items;
using Kitty.UI.State;
using Kitty.Utils;

namespace Kitty.GameStates.World.UI.Ads
{
    public class RewardedVideoUI : BaseMenu
    {
        public const string ASSET_ID = "RewardedVideo";

        private const string UI_STATE_INITIAL = "Initial";
        private const string UI_STATE_SMALL_CLAIM = "SmallClaim";
        private const string UI_STATE_CLAIM_AND_WATCH_ANOTHER = "ClaimAndWatchAnother";
        private const string UI_STATE_FAST_FORWARD = "FastForward";
        private const string UI_STATE_FAST_FORWARD_WATCH_ANOTHER = "FastForwardWatchAnother";

        [Tooltip("Icon that will be replaced with an awarded item"), SerializeField]
        private ItemIcon rewardedItemIcon;
        [Tooltip("Icons that will be replaced with preview items"), SerializeField]
        private ItemIcon[] previewRewardItemIcons;

        private static readonly gs.log.Logger logger = LoggerFactory.GetLogger<RewardedVideoUI>();

        private UIStateController stateController;
        private AdContext adContext;
        private IAdTask nextAdTask;
        /// <summary>
        /// Loot already claimed but not yet delivered, or null when none waits. It is cleared
        /// either by OnMainButtonClicked applying each context or by Hide creating tweening
        /// doobers.
        /// </summary>
        private ClaimedLootModel[] claimedLoot;

        private IAdManager Ads { get { return KittyServices.Ads; } }

        public void Init(System.Action onClosedCallback, string placementId)
        {
            base.Init(onClosedCallback);

            stateController = GetComponent<UIStateController>();
            adContext = new AdContext { Type = AdType.RewardedVideo, PlacementId = placementId };

            // A reward still in PendingRewards for this placement is granted at once, skipping the
            // initial offer state.
            var pendingReward = Ads.PendingRewards.FirstOrDefault(x => x.PlacementId == adContext.PlacementId);
            if (pendingReward != null)
            {
                // UI reopened
                GrantReward(pendingReward, false);
                return;
            }

            if (KittyServices.Ads.IsAdAvailable(adContext) == AdAvailableResult.Available)
            {
                GetNextAd();
                stateController.ChangeState(UI_STATE_INITIAL);
                RenderPreviewReward(nextAdTask.Reward);
                return;
            }

            // No ad is available, so the popup's single button callback hides the window.
            PopupManager.Queue.Push("generic", (popup) => Hide(false), null, new PropertyContainer(
                "numButtons", 1,
                "titleText", LocalizationUtils.Get("oh-no"),
                "bodyText", LocalizationUtils.Get("ads-no-inventory"),
                "button1Text", LocalizationUtils.Get("ok")
            ));
        }

        public override void Show()
        {
            base.Show();

            // nextAdTask is null here only when a pending reward was granted and no further ad was
            // available, so only a fetched offer is tracked as shown.
            if (nextAdTask != null && !string.IsNullOrEmpty(nextAdTask.TrackingItemId))
            {
                AnalyticsManager.TrackEvent(new ItemShowedTracking(nextAdTask.TrackingItemId));
            }
        }

        public override void Hide(bool immediate = false)
        {
            // In case the center preview items were not picked up advance to the next state
            if (claimedLoot != null)
            {
                // If the icon reference is missing, the doobers fly toward the world origin
                // instead.
                var lootTargetPos = rewardedItemIcon ? rewardedItemIcon.transform.position : Vector3.zero;
                foreach (var reward in claimedLoot)
                {
                    LootManager.CreateTweeningLootDoober(reward.Context, reward.Loot.ItemId, reward.Loot.Count, lootTargetPos);
                }
                claimedLoot = null;
            }

            base.Hide(immediate);
        }

        public void OnMainButtonClicked()
        {
            if (nextAdTask != null)
            {
                if (!string.IsNullOrEmpty(nextAdTask.TrackingItemId))
                {
                    AnalyticsManager.TrackEvent(new ItemClickedTracking(nextAdTask.TrackingItemId));
                }

                // In case the center preview items were not picked up advance to the next state
                if (claimedLoot != null)
                {
                    foreach (var reward in claimedLoot)
                    {
                        reward.Context.Apply();
                    }
                    claimedLoot = null;
                }

                WorldViewerUI.Instance.ShowLoadingPanel();
                // The field is copied and cleared before StartTask, so this task cannot be started
                // again from the field. A new one is fetched only by GrantReward after completion.
                var task = nextAdTask;
                nextAdTask = null;
                task.StartTask();
                return;
            }

            Hide(false);
        }

        void OnAdCompleted(IAsyncTask task)
        {
            WorldViewerUI.Instance.HideLoadingPanel();

            // The task's FastForwarded flag selects the fast-forward states in GrantReward.
            var adTask = task as IAdTask;
            GrantReward(adTask.Reward, adTask.FastForwarded);
        }

        void OnAdError(IAsyncTask task)
        {
            WorldViewerUI.Instance.HideLoadingPanel();
            // The failed ad's reward leaves PendingRewards with none of its loot claimed, and
            // closing the error popup hides the window.
            DiscardLoot((task as IAdTask).Reward);
            PopupManager.Queue.Push("generic", (popup) => Hide(false), null, new PropertyContainer(
                "numButtons", 1,
                "titleText", LocalizationUtils.Get("oh-no"),
                "bodyText", LocalizationUtils.Get("ads-show-error"),
                "button1Text", LocalizationUtils.Get("ok")
            ));
        }

        /// <summary>
        /// Example state choice: watched normally with another ad available gives
        /// ClaimAndWatchAnother. Fast-forwarded with none available gives FastForward. The granted
        /// reward is rendered after the state change in every case.
        /// </summary>
        void GrantReward(AdReward reward, bool wasFastForwarded)
        {
            claimedLoot = ClaimReward(reward);
            if (KittyServices.Ads.IsAdAvailable(adContext) == AdAvailableResult.Available)
            {
                GetNextAd();
                stateController.ChangeState(!wasFastForwarded ? UI_STATE_CLAIM_AND_WATCH_ANOTHER : UI_STATE_FAST_FORWARD_WATCH_ANOTHER);
                RenderPreviewReward(nextAdTask.Reward);
            }
            else
            {
                stateController.ChangeState(!wasFastForwarded ? UI_STATE_SMALL_CLAIM : UI_STATE_FAST_FORWARD);
            }
            RenderReward(reward);
        }

        void GetNextAd()
        {
            nextAdTask = Ads.GetAd(AdType.RewardedVideo, adContext.PlacementId);
            nextAdTask.TaskCompleted += OnAdCompleted;
            nextAdTask.TaskError += OnAdError;
        }

        void RenderReward(AdReward reward)
        {
            if (rewardedItemIcon != null)
            {
                // Only the first loot entry is shown. A null reward or empty Loot logs an
                // integrity error and leaves the icon as it was.
                var loot = reward == null ? null : reward.Loot.FirstOrDefault();
                if (loot != null)
                {
                    rewardedItemIcon.ItemId = loot.ItemId;
                    rewardedItemIcon.Quantity = loot.Count;
                }
                else
                {
                    logger.Error("Failed to render ad reward; ads loot table integrity must be verified");
                }
            }
            else
            {
                logger.Error("Failed to render ad reward; UI prefab is missing a reference");
            }
        }

        void RenderPreviewReward(AdReward reward)
        {
            if (previewRewardItemIcons != null)
            {
                // Preview loot fills the slots in order. With three slots and two preview items,
                // two slots are filled and one error is logged for the third. With four items, the
                // extra-items error is logged once, however many are left over.
                var previewLootEnumerator = reward == null || reward.PreviewLoot == null
                    ? Enumerable.Empty<LootModel>().GetEnumerator()
                    : reward.PreviewLoot.GetEnumerator();
                foreach (var icon in previewRewardItemIcons)
                {
                    if (previewLootEnumerator.MoveNext())
                    {
                        icon.ItemId = previewLootEnumerator.Current.ItemId;
                        icon.Quantity = previewLootEnumerator.Current.Count;
                    }
                    else
                    {
                        logger.Error("Failed to render ad reward preview; ads preview loot table integrity must be verified");
                    }
                }

                if (previewLootEnumerator.MoveNext())
                {
                    logger.Error("Ad reward preview contains more items than visible slots");
                }
            }
            else
            {
                logger.Error("Failed to render ad reward preview; UI prefab is missing a reference");
            }
        }

        ClaimedLootModel[] ClaimReward(AdReward reward)
        {
            // Each loot entry is claimed through LootManager and paired with what ClaimLoot
            // returns. ToArray forces every claim to happen here, before the reward is removed
            // from PendingRewards.
            var claimedLoot = reward.Loot.Select(loot => new ClaimedLootModel(loot, LootManager.ClaimLoot(loot,
                "Rewarded video", "Collect", adContext.PlacementId)))
                .ToArray();
            Ads.PendingRewards.Remove(reward);
            return claimedLoot;
        }

        void DiscardLoot(AdReward reward)
        {
            // Removes the reward without claiming any of its loot.
            Ads.PendingRewards.Remove(reward);
        }
    }
}
