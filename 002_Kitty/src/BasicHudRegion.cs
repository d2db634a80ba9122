using UnityEngine;

namespace Kitty
{
    namespace GameStates.World
    {
        // A basic implementation of the HudRegion that shows and hides the elements that it is linked to using the SetActive method
        // This class should be replaced when more sophisticated logic is needed for certain hud regions
        public class BasicHudRegion : HudRegion
        {
            [SerializeField] private GameObject[] elements;

            /// <summary>
            /// Nothing is subscribed, so there is nothing to release.
            /// </summary>
            public override void Dispose()
            {

            }

            protected override bool Unlocked()
            {
                return true;
            }

            protected override void SetRegionActive(bool active)
            {
                foreach (GameObject element in elements)
                {
                    // Only elements whose state differs are toggled, which avoids redundant enable
                    // and disable callbacks.
                    if (element.activeSelf != active)
                    {
                        element.SetActive(active);
                    }
                }
            }
        }
    }
}
