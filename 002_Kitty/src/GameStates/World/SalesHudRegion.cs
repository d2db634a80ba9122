/*
 * HUD region that owns the sale and starter-pack badges. Init starts the region inactive, which
 * hides both badges. Show marks the region active and then runs the base show. The region never
 * waits on an unlock condition.
 */
using UnityEngine;
using Kitty.GameEvents;
using Kitty.GameStates.World.UI.Notifications;
using gs;
using gs.analytics;
using Kitty.GameStates.World.Buildings;
using Kitty.GameStates.World.UI.Sales;

namespace Kitty.GameStates.World
{
    public class SalesHudRegion : HudRegion
    {
        [SerializeField] private CRMSaleBadge saleButton = null;
        [SerializeField] private CRMStarterPackBadge starterPackButton = null;
        
        public CRMSaleBadge SaleBadge
        {
            get
            {
                return saleButton;
            }
        }

        public CRMStarterPackBadge StarterPackBadge
        {
            get
            {
                return starterPackButton;
            }
        }

        /// <summary>
        /// The immediate argument is ignored; the base show always runs with false.
        /// </summary>
        public override void Show(bool immediate = false)
        {
            this.SetRegionActive(true);
            base.Show(false);
        }

        public override void Dispose()
        {
            saleButton.Dispose();
            starterPackButton.Dispose();
        }

        public override void Init()
        {
            base.Init();
            
            this.SetRegionActive(false);
        }

        /// <summary>
        /// Only deactivation does anything here, hiding both badges; passing true changes nothing
        /// in this override.
        /// </summary>
        protected override void SetRegionActive(bool active)
        {
            if (!active)
            {
                this.saleButton.hide();
                this.starterPackButton.hide();
            }
        }

        protected override bool Unlocked()
        {
            return true;
        }
    }
}
