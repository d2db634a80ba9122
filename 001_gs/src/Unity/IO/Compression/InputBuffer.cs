/*
 * Declares InputBuffer, an internal class in this namespace that has no members.
 */
namespace Unity.IO.Compression {
    internal class InputBuffer {
    }
}
