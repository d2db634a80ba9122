/*
 * Declares a disposable deflater contract fed through SetInput, drained through GetDeflateOutput,
 * and ended by Finish.
 */
using System;

namespace Unity.IO.Compression {
    internal interface IDeflater : IDisposable {
        bool NeedsInput();

        void SetInput(byte[] inputBuffer, int startIndex, int count);

        int GetDeflateOutput(byte[] outputBuffer);

        bool Finish(byte[] outputBuffer, out int bytesRead);
    }
}
