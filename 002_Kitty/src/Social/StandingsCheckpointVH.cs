/*
 * Places a points marker along the standings bar. Its label shows the point value, and its local x
 * is the value times pixels per point, so 500 points at 0.4 gives x = 200. Y and z are reset to
 * zero on every update.
 */
using UnityEngine;

namespace Kitty.Social {
    public class StandingsCheckpointVH : MonoBehaviour
    {
        [SerializeField]
        TMPro.TextMeshPro pointsLabel;

        public void Hide() {
            if(gameObject.activeSelf) {
                gameObject.SetActive(false);
            }
        }

        public void UpdateView(int value, float pixelPerPoint) {
            pointsLabel.text = value.ToString();

            Vector3 pos = Vector3.zero;
            pos.x = value * pixelPerPoint;
            transform.localPosition = pos;
        }
    }
}
