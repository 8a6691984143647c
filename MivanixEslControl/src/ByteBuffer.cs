/*
 * Collects received bytes under a lock and signals a waiter through a TaskCompletionSource.
 * TransmitAsync appends the bytes and completes the signal. WaitAsync returns at once if bytes are
 * present, and otherwise awaits the current signal.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The bytes an AsyncTcpClient received, and a signal for whoever waits for them.
    /// </summary>
    public class ByteBuffer
    {
        private readonly List<byte> bytes = new List<byte>();
        private TaskCompletionSource<bool> dataAvailable = new TaskCompletionSource<bool>();

        public Task TransmitAsync(byte[] data, int offset, int count)
        {
            lock (bytes)
            {
                bytes.AddRange(new ArraySegment<byte>(data, offset, count));
                dataAvailable.TrySetResult(true);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Completes once the buffer holds data.
        /// </summary>
        public async Task WaitAsync(CancellationToken cancellationToken = default)
        {
            Task available;
            lock (bytes)
            {
                if (bytes.Count > 0) return;
                // A signal already completed, by earlier data or a cancel, would end the await at
                // once with an empty buffer, so a fresh one is made.
                if (dataAvailable.Task.IsCompleted) dataAvailable = new TaskCompletionSource<bool>();
                available = dataAvailable.Task;
            }
            using (cancellationToken.Register(() => dataAvailable.TrySetCanceled()))
                await available;
        }
    }
}
