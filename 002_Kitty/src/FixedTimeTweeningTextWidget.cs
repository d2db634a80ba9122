/*
 * Shows a number in a localized label and tweens it linearly toward a new target over
 * deltaSeconds. Setting CurrentValue jumps the display straight to the value, while setting
 * DesiredValue or DeltaSeconds restarts the tween from whatever value is on screen. Update
 * interpolates each frame until the gap is under 0.0001, then sets the shown value exactly to the
 * target.
 */
using Kitty.Utils;
using System;
using TMPro;
using UnityEngine;

namespace Kitty
{
    namespace GameStates.World
    {
        public class FixedTimeTweeningTextWidget : MonoBehaviour
        {
            [HeaderAttribute("UI Variables")]
            [SerializeField] [Tooltip("The label that's updated.")]
            private TextMeshPro label;
            [SerializeField] [Tooltip("Number of seconds required for any delta to apply.")]
            private float deltaSeconds;

            [SerializeField] [Tooltip("Localization key to use.")]
            private string locKey = "generic-quantity-prefix";
            [SerializeField] [Tooltip("String format.")]
            private string format = "{0:D}";
            [SerializeField] [Tooltip("Replacement key for the value.")]
            private string replacement = "{VALUE}";

            /// <summary>
            /// The shown value, which is fractional mid-tween; desiredValue is the target, and
            /// updating marks a tween that has not yet finished.
            /// </summary>
            protected double currentValue;
            protected long desiredValue;
            protected bool updating;

            private float lastChangeTime;
            private double lastChangeValue;

            public virtual long CurrentValue
            {
                get
                {
                    return (long)currentValue;
                }
                set
                {
                    // Sets the target and the shown value together and clears updating, so no
                    // tween follows.
                    desiredValue = value;
                    currentValue = value;
                    updating = false;

                    Refresh();
                }
            }

            public virtual long DesiredValue
            {
                get
                {
                    return desiredValue;
                }
                set
                {
                    desiredValue = value;
                    updating = true;
                    lastChangeTime = Time.time;
                    // The tween starts from the value currently shown, so a new target mid-tween
                    // carries on from there instead of jumping.
                    lastChangeValue = currentValue;

                    Refresh();
                }
            }

            protected virtual void Update()
            {
                if (deltaSeconds <= 0)
                {
                    SetCurrentToDesired();
                    return;
                }

                if (Math.Abs(desiredValue - currentValue) > 0.0001f)
                {
                    var delta = Time.time - lastChangeTime;
                    // Going from 100 toward 200 with deltaSeconds 4, one second in gives 100 + 100
                    // × 0.25 = 125.
                    var changeValue = (desiredValue - lastChangeValue) * Mathf.Clamp01(delta / deltaSeconds);
                    currentValue = lastChangeValue + changeValue;
                    Refresh();
                }
                else if (updating)
                {
                    SetCurrentToDesired();
                }
            }

            protected virtual void SetCurrentToDesired()
            {
                currentValue = desiredValue;
                Refresh();
                updating = false;
            }

            protected virtual void Refresh()
            {
                // The cast truncates toward zero, so 124.9 shows as 124; the formatted number
                // replaces the replacement key in the localized string.
                label.text = LocalizationUtils.Get(locKey, new System.Collections.Generic.Dictionary<string, string> { { replacement, string.Format(format, (long)currentValue) } });
            }

            public float DeltaSeconds
            {
                get
                {
                    return deltaSeconds;
                }
                set
                {
                    // Changing the duration also restarts the tween from the current value.
                    deltaSeconds = value;
                    updating = true;
                    lastChangeTime = Time.time;
                    lastChangeValue = currentValue;

                    Refresh();
                }
            }
        }
    }
}
