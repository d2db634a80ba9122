/*
 * Saves and restores a GameObject's active flag and its local position, rotation and scale as one
 * state's data, so a state can hide an object or move it.
 */
namespace Kitty.UI.State {

    using System;
    using Kitty.UI;
    using UnityEngine;

    [Serializable]
    public class UIStateDataTransform : UIStateData {
        [SerializeField] bool activeSelf;
        [SerializeField] Vector3 localPosition;
        [SerializeField] Quaternion localRotation;
        [SerializeField] Vector3 localScale;

        public override Type ComponentType { get { return typeof(UnityEngine.Transform); } }

        public override void StoreStateData(GameObject targetObject) {
            this.activeSelf = targetObject.activeSelf;

            Transform t = targetObject.transform;

            this.localPosition = t.localPosition;
            this.localRotation = t.localRotation;
            this.localScale = t.localScale;
        }

        /// <summary>
        /// The active flag is set before the transform. Local values are written even when the
        /// object is switched off, so they are already in place if it is later enabled.
        /// </summary>
        public override void ApplyStateData(GameObject targetObject) {
            targetObject.SetActive(this.activeSelf);

            Transform t = targetObject.transform;

            t.localPosition = this.localPosition;
            t.localRotation = this.localRotation;
            t.localScale = this.localScale;
        }
    }
}
