/*
 * Declares header and footer parsing over an InputBuffer, a per-span update hook, and Validate.
 */
namespace Unity.IO.Compression {
    internal interface IFileFormatReader {
        bool ReadHeader(InputBuffer input);
        bool ReadFooter(InputBuffer input);
        void UpdateWithBytesRead(byte[] buffer, int offset, int bytesToCopy);
        void Validate();
    }
}
