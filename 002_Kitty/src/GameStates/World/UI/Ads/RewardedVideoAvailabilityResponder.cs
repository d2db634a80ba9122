/*
 * Shows or hides a target object depending on whether a rewarded video for placementId can be
 * played or has a pending reward. On enable it takes the ad manager from KittyServices, refreshes
 * and subscribes to availability changes. On disable it unsubscribes. Only rewarded-video changes
 * cause a refresh, and Disable hides the target without checking.
 */
using UnityEngine;

using Kitty.Ads;
using Kitty.Services;
using System.Linq;

namespace Kitty.GameStates.World.UI.Ads
{
    /**
     * Simple component than enables/disables a target Unity object based on availability of a specific rewarded video.
     */ 
    public class RewardedVideoAvailabilityResponder : MonoBehaviour
    {
        [Tooltip("Rewarded Video Placement ID")]
        [SerializeField]
        private string placementId;
        
        [Tooltip("Object to enable & disable as rewarded video availability changes")]
        [SerializeField]
        private GameObject rewardedVideoButton;
        
        private IAdManager Ads { get; set; }
        
        private bool IsContextAvailable
        {
            get
            {
                var context = new AdContext() { Type = AdType.RewardedVideo, PlacementId = placementId };
                // A pending reward for this placement also counts, so the target stays visible
                // even when no new ad is available; a missing ad manager hides it.
                return (Ads != null && 
                        (Ads.IsAdAvailable(context) == AdAvailableResult.Available || 
                         Ads.PendingRewards.Any((x) => x.PlacementId == placementId)));
            }
        }
        
        private bool AdAvailable
        {
            set
            {
                // A missing target is ignored.
                if (rewardedVideoButton != null)
                {
                    rewardedVideoButton.SetActive(value);
                }
            }
        }
        
        public void Disable()
        {
            AdAvailable = false;
        }
        
        public void Refresh()
        {
            AdAvailable = IsContextAvailable;
        }
        
        void OnEnable()
        {
            Ads = KittyServices.Ads;
            Refresh();
            if (Ads != null)
            {
                Ads.AdAvailabilityChanged += OnAdAvailabilityChanged;
            }
        }
        
        void OnDisable()
        {
            if (this != null && Ads != null)
            {
                Ads.AdAvailabilityChanged -= OnAdAvailabilityChanged;
            }
        }
        
        private void OnAdAvailabilityChanged(object sender, AdAvailabilityChangedEventArgs e)
        {
            if (e.Type == AdType.RewardedVideo)
            {
                Refresh();
            }
        }
    }
}
