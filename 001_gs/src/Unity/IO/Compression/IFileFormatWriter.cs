namespace Unity.IO.Compression {
    internal interface IFileFormatWriter {
        /// <summary>
        /// The header is emitted before any compressed data, and GetFooter closes the stream after
        /// it.
        /// </summary>
        byte[] GetHeader();

        // The call to the data to be updated with CRC
        void UpdateWithBytesRead(byte[] buffer, int offset, int bytesToCopy);

        // The footer to be written out at the end of compression stream
        // After the call of this method all changes to the underlying buffer
        // would be ignored
        byte[] GetFooter();
    }
}
