/*
 * Chooses a direction; Decompress is 0 and so the default, Compress 1.
 */
namespace Unity.IO.Compression {
    public enum CompressionMode {
        Decompress,
        Compress,
    }
}
