/*
 * Carries a status text and an optional exception for the client's Message event.
 */
using System;

namespace Mivanix.EslControl
{
    public class AsyncTcpEventArgs : EventArgs
    {
        public AsyncTcpEventArgs(string message, Exception exception = null)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; }

        public Exception Exception { get; }
    }
}
