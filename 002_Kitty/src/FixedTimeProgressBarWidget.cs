/*
 * Animates a progress bar linearly toward a new desired value over deltaSeconds. Each time
 * DesiredValue is set, the animation restarts from the value currently shown, and the shown value
 * never exceeds the maximum.
 */
using System;
using UnityEngine;

namespace Kitty
{
    namespace GameStates.World
    {
        public class FixedTimeProgressBarWidget : ProgressBarWidget
        {
            [SerializeField] [Tooltip("Number of seconds required for any delta to apply.")]
            private float deltaSeconds;

            private float lastChangeTime;
            private double lastChangeValue;

            protected virtual void Update()
            {
                // A duration of zero or less jumps straight to the target on every frame.
                if (deltaSeconds <= 0)
                {
                    SetCurrentToDesired();
                    return;
                }

                if (Math.Abs(desiredValue - currentValue) > 0.0001f)
                {
                    var delta = Time.time - lastChangeTime;
                    // Going from 20 toward 80 with deltaSeconds 2, half a second in gives 20 + 60
                    // × 0.25 = 35; after 2 s the fraction clamps at 1.
                    var changeValue = (desiredValue - lastChangeValue) * Mathf.Clamp01(delta / deltaSeconds);
                    currentValue = Math.Min(lastChangeValue + changeValue, maxValue);
                    Refresh();
                }
                else if (updating)
                {
                    SetCurrentToDesired();
                }
            }

            public override long DesiredValue
            {
                get
                {
                    return base.DesiredValue;
                }
                set
                {
                    base.DesiredValue = value;
                    lastChangeTime = Time.time;
                    lastChangeValue = currentValue;
                }
            }
        }
    }
}
