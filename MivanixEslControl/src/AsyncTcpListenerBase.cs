/*
 * Accepts TCP clients in a loop until Stop closes the listener, passing each one to the subclass's
 * OnClientConnected. IPAddress and Port must be set before RunAsync, which creates and starts the
 * listener.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Accepts TCP clients and hands each one to OnClientConnected.
    /// </summary>
    public abstract class AsyncTcpListener
    {
        private TcpListener tcpListener;

        public IPAddress IPAddress { get; set; } = IPAddress.Loopback;

        public int Port { get; set; }

        public async Task RunAsync()
        {
            tcpListener = new TcpListener(IPAddress, Port);
            tcpListener.Start();
            try
            {
                while (true)
                {
                    TcpClient tcpClient = await tcpListener.AcceptTcpClientAsync();
                    // The task is not awaited, so the next accept starts at once and several
                    // clients are served side by side.
                    _ = OnClientConnected(tcpClient);
                }
            }
            catch (System.ObjectDisposedException)
            {
                // Stop closed the listener.
            }
        }

        public void Stop() => tcpListener?.Stop();

        protected abstract Task OnClientConnected(TcpClient tcpClient);
    }
}
