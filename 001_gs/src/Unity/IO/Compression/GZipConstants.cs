using System;

namespace Unity.IO.Compression {
    // This class provides strongly typed constants to tersely represent
    // relevant values for reading and constructing GZIP headers
    internal static class GZipConstants {
        internal const int CompressionLevel_3 = 0x03;
        internal const int CompressionLevel_10 = 0x0a;
        /// <summary>
        /// The gzip footer stores the input length modulo 2^32. For example, 0x100000005 input
        /// bytes are recorded as 5.
        /// </summary>
        internal const long FileLengthModulo = 0x100000000;
        internal const byte ID1 = 0x1F;  // Byte one of two byte GZIP signature
        internal const byte ID2 = 0x8B; // Byte two of two byte GZIP signature
        internal const byte Deflate = 0x08; // 0x8 = CM (Compression Method) = Deflate for byte three of GZIP header
        /// <summary>
        /// The XFL byte sits at offset 8, after ID1, ID2, CM, FLG and the four MTIME bytes.
        /// </summary>
        internal const int Xfl_HeaderPos = 8; // The location in the byte array where XFL flags are written
        internal const byte Xfl_FastestAlgorithm = 0x04; // A flag indicating that the Deflate compression method was the fastest method
        internal const byte Xfl_MaxCompressionSlowestAlgorithm = 0x02; // A flag indicating that the Deflate compression method was the slowest method producing the smallest file size
    }
}
