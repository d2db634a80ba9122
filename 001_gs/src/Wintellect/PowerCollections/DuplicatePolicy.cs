using Wintellect.PowerCollections;

namespace Wintellect.PowerCollections {
    /// <summary>
    /// Specifies how items with duplicate values are handled on insertion.
    /// </summary>
    internal enum DuplicatePolicy {
        /// <summary>
        /// Specifies that new items inserted with duplicate values are added
        /// before the existing items.
        /// </summary>
        InsertFirst,

        /// <summary>
        /// Specifies that new items inserted with duplicate values are added
        /// after the existing items.
        /// </summary>
        InsertLast,

        /// <summary>
        /// Specifies that new items inserted with duplicate values replace the
        /// first existing item with an equal value.
        /// </summary>
        ReplaceFirst,

        /// <summary>
        /// Specifies that new items inserted with duplicate values replace the
        /// last existing item with an equal value.
        /// </summary>
        ReplaceLast,

        /// <summary>
        /// Specifies that new items inserted with duplicate values are not added to the ordered bag.
        /// </summary>
        DoNothing,
    }
}
