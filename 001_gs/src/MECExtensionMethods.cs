using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrappers that end a coroutine early once a watched GameObject is gone or inactive.
/// </summary>
public static class MECExtensionMethods
{
    /// <summary>
    /// Cancels this coroutine when the <see cref="GameObject"/> is disabled or destroyed.
    /// </summary>
    public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
    {
        // The null check runs first because a destroyed GameObject compares equal to null through
        // Unity's overloaded ==, so activeInHierarchy is never read on it. MoveNext runs last, so
        // the wrapped coroutine is not advanced after the object goes away.
        while (gameObject != null && gameObject.activeInHierarchy && coroutine.MoveNext()) { yield return coroutine.Current; }
    }

    /// <summary>
    /// Cancels this coroutine when either of the <see cref="GameObject"/>s are disabled or destroyed.
    /// </summary>
    public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject1, GameObject gameObject2)
    {
        // Both objects must be alive and active. Losing either ends the wrapper.
        while (gameObject1 != null && gameObject1.activeInHierarchy && gameObject2 != null && gameObject2.activeInHierarchy && coroutine.MoveNext()) { yield return coroutine.Current; }
    }

    /// <summary>
    /// Cancels this coroutine when any of the <see cref="GameObject"/>s are disabled or destroyed.
    /// </summary>
    public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject1, GameObject gameObject2, GameObject gameObject3)
    {
        // All three objects must be alive and active before each step of the wrapped coroutine.
        while (gameObject1 != null && gameObject1.activeInHierarchy && gameObject2 != null && gameObject2.activeInHierarchy && gameObject3 != null && gameObject3.activeInHierarchy && coroutine.MoveNext()) { yield return coroutine.Current; }
    }
}
