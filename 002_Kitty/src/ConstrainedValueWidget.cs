using UnityEngine;

namespace Kitty
{
    namespace GameStates.World
    {
        /// <summary>
        /// Base class for a widget that encapsulates non-negative values with a natural maximum. Meters
        /// are one such type of widget, another is widgets that show percentage-complete progress bars.
        /// </summary>
        public abstract class ConstrainedValueWidget : MonoBehaviour
        {
            /// <summary>
            /// Lets a subclass allow values past MaxValue where it supports that.
            /// </summary>
            public virtual bool IgnoreMax { get; set; }

            public abstract long CurrentValue { get; set; }
            public abstract long MaxValue { get; set; }
        }
    }
}
