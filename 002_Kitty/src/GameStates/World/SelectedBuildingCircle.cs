/*
 * Sizes a UI circle so it spans the selected building on screen. Each LateUpdate takes the largest
 * half-extent of the building's bounds and steps that far either side of the bounds centre along
 * the world camera's right axis. Both points are projected to the screen and then into UI world
 * space, and their horizontal gap plus sizeBuffer becomes a uniform scale. Assigning Building
 * recomputes at once.
 */
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World
{
    public class SelectedBuildingCircle : MonoBehaviour
    {
        private BaseBuilding building;

        [SerializeField] private float sizeBuffer = 0.3f;
        
        public BaseBuilding Building
        {
            get { return this.building; }
            set
            {
                this.building = value;
                // Recomputes immediately so the circle fits on the frame of assignment rather than
                // the next LateUpdate.
                this.LateUpdate();
            }
        }

        void LateUpdate()
        {
            if (this.building == null || WorldManager.CurrentWorld == null)
            {
                return;
            }

            Bounds buildingBounds = this.building.GetBounds(false);
            
            // Largest of the three half-extents, e.g. extents (2, 1, 3) give maxExtent 3, so the
            // circle covers the widest axis in any orientation.
            float maxExtent = buildingBounds.extents[0];
            for (int i = 1; i < 3; i++)
            {
                if (buildingBounds.extents[i] > maxExtent)
                {
                    maxExtent = buildingBounds.extents[i];
                }
            }
            
            Vector3 worldLeft = buildingBounds.center + WorldCamera.ActiveInstance.transform.right * maxExtent;
            Vector3 worldRight = buildingBounds.center - WorldCamera.ActiveInstance.transform.right * maxExtent;

            Vector3 screenLeft = WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(worldLeft);
            Vector3 screenRight = WorldCamera.ActiveInstance.Camera.WorldToScreenPoint(worldRight);
            
            Vector3 uiWorldLeft = KittyUICamera.ActiveInstance.ScreenToWorldPoint(screenLeft);
            Vector3 uiWorldRight = KittyUICamera.ActiveInstance.ScreenToWorldPoint(screenRight);

            UIWidget widget = GetComponent<UIWidget>();
            
            // Example: UI points at x 0.5 and -0.5 give 1.0 + 0.3 = 1.3 with the default buffer.
            float width = uiWorldLeft.x - uiWorldRight.x + sizeBuffer;
            
            // The widget is kept at 1x1 so that localScale alone sets its size in UI world units.
            widget.SetDimensions(1, 1);
            widget.transform.localScale = new Vector3(width, width, 1);
        }
    }
}
