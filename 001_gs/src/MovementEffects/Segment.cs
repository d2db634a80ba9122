namespace MovementEffects {
    /// <summary>
    /// Specifies the update segment to execute in.
    /// </summary>
    public enum Segment {
        /// <summary>
        /// Uses Unity's Update() event.
        /// </summary>
        Update,
        /// <summary>
        /// Uses Unity's FixedUpdate() event.
        /// </summary>
        FixedUpdate,
        /// <summary>
        /// Uses Unity's LateUpdate() event.
        /// </summary>
        LateUpdate,
        /// <summary>
        /// Members take values by declaration order, from Update as 0 to SlowUpdate as 3.
        /// Reordering them changes any stored or compared value.
        /// </summary>
        SlowUpdate,
    }
}
