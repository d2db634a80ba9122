/*
 * Declares an empty sealed class that has no members at all.
 */
namespace MovementEffects {
    public sealed class CoroutineHandle { }
}
