/*
 * Writes an "n of m" style text into one label from a current value and a maximum. Each setter
 * stores its value and rebuilds the text at once, so setting two properties rebuilds twice.
 * Refresh localizes locKey with the numerator and denominator tokens replaced by formatted
 * numbers. When the value equals the shown maximum and a max key is set, it shows that key
 * instead, unless IgnoreMax is true.
 */
using System;
using TMPro;
using Kitty.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.GameStates.World
{
    public class OneLabelConstrainedValueWidget : ConstrainedValueWidget
    {
        #region UI Variables

        [Header("UI Variables"), Tooltip("The label that's updated.")]
        [SerializeField] private TextMeshPro label = null;

        [Tooltip("Localization key to use.")]
        [SerializeField] private string locKey = "n-of-m";

        [Tooltip("String format for the numerator.")]
        [SerializeField] private string numeratorFormat = "{0:D}";

        [Tooltip("Replacement key for the numerator.")]
        [SerializeField] private string numeratorLocReplacement = "{NUMERATOR}";

        [Tooltip("String format for the denominator.")]
        [SerializeField] private string denominatorFormat = "{0:D}";

        [Tooltip("Replacement key for the denominator.")]
        [SerializeField] private string denominatorLocReplacement = "{DENOMINATOR}";

        [Tooltip("Localization key to use when at max value; leave blank to ignore.")]
        [SerializeField] private string maxValueKey = null;

        /// <summary>
        /// When true, the shown denominator and the max check use maxValue + 1.
        /// </summary>
        [Tooltip("Whether or not the maximum value should be bumped up by 1")]
        [SerializeField] private bool inclusiveMax = true;

        #endregion

        private long currentValue;
        private long maxValue;
        private bool ignoreMax;

        #region Getters/Setters

        public override long CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                Refresh();
            }
        }

        public override long MaxValue
        {
            get { return maxValue; }
            set
            {
                maxValue = value;
                Refresh();
            }
        }

        public override bool IgnoreMax
        {
            get { return ignoreMax; }
            set
            {
                ignoreMax = value;
                Refresh();
            }
        }

        #endregion

        #region UI

        private void Refresh()
        {
            // Example: maxValue 9 with inclusiveMax gives 10. Then currentValue 10 shows
            // maxValueKey, and currentValue 4 shows 4 and 10.
            long max = maxValue + (inclusiveMax ? 1 : 0);
            // Only exact equality selects the max text, so a value above the maximum still gets
            // the n-of-m text.
            if (!ignoreMax && !string.IsNullOrEmpty(maxValueKey) && max == currentValue)
            {
                label.text = LocalizationUtils.Get(maxValueKey);
            }
            else
            {
                // If both replacement keys were the same string, the collection initializer would
                // throw ArgumentException on the duplicate key.
                label.text = LocalizationUtils.Get(locKey, new Dictionary<string, string>(2)
                {
                    { numeratorLocReplacement, string.Format(numeratorFormat, currentValue) },
                    { denominatorLocReplacement, string.Format(denominatorFormat, max) }
                });
            }
        }

        #endregion
    }
}
