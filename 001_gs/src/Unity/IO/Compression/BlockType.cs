/*
 * Names block kinds 0, 1 and 2: uncompressed, static and dynamic.
 */
namespace Unity.IO.Compression {
    internal enum BlockType {
        Uncompressed = 0,
        Static = 1,
        Dynamic = 2,
    }
}
