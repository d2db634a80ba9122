/*
 * Holds a current, desired and maximum value for a bar, and pushes them to a UIProgressBar fill
 * and a ConstrainedValueWidget text. Setting DesiredValue marks the bar as updating, and setting
 * CurrentValue clears that flag. Nothing in this class moves current toward desired.
 * SetCurrentToDesired completes the move and raises InterpolationFinished.
 */
using UnityEngine;
using System;

namespace Kitty.GameStates.World
{
    public class ProgressBarWidget : MonoBehaviour
    {

        #region UI Variables

        [Header("UI Variables"), Tooltip("The progress bar itself.")]
        [SerializeField] protected UIProgressBar progressBar = null;

        [Tooltip("Widget that controls the text elements for this progress bar")]
        [SerializeField] protected ConstrainedValueWidget valuesWidget = null;

        #endregion

        /// <summary>
        /// A double, so an interpolation can hold fractional steps; the getter and the text widget
        /// get it truncated to long.
        /// </summary>
        protected double currentValue;
        protected long desiredValue;
        protected long maxValue;

        protected bool updating;

        #region Events
        /// <summary>
        /// Starts with an empty handler, so raising the event never hits null.
        /// </summary>
        public event EventHandler InterpolationFinished = (a, b) => { };
        #endregion


        #region Getters/Setters

        public virtual long CurrentValue
        {
            get { return (long) currentValue; }
            set {
                currentValue = value;
                updating = false;
                Refresh();
            }
        }

        public virtual long DesiredValue
        {
            get { return desiredValue; }
            set {
                desiredValue = value;
                updating = true;
                Refresh();
            }
        }

        public virtual long MaxValue
        {
            get { return maxValue; }
            set
            {
                maxValue = value;
                Refresh();
            }
        }

        /// <summary>
        /// Not stored here; it reads and writes the text widget's flag directly.
        /// </summary>
        public virtual bool IgnoreMax
        {
            get { return valuesWidget.IgnoreMax; }
            set
            {
                valuesWidget.IgnoreMax = value;
            }
        }
        #endregion

        #region Events

        protected void DispatchInterpolationFinishedEvent()
        {
            InterpolationFinished(this, EventArgs.Empty);
        }

        #endregion

        #region UI

        protected virtual void SetCurrentToDesired()
        {
            currentValue = desiredValue;
            Refresh();
            updating = false;
            // Raised last, so listeners see the final value and updating already false.
            DispatchInterpolationFinishedEvent();
        }

        protected virtual void Refresh()
        {
            if (progressBar != null)
            {
                // Fill is current divided by max, clamped to 0–1, and is full when max is 0.
                // Example: 30 of 120 gives 0.25. The double division keeps the fraction.
                progressBar.value = maxValue != 0 ? Math.Min(1, Math.Max(0, (float) (currentValue / maxValue))) : 1.0f;
            }
            valuesWidget.CurrentValue = (long) currentValue;
            valuesWidget.MaxValue = maxValue;
        }

        #endregion
    }
}
