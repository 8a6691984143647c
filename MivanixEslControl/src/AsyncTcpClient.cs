/*
 * Keeps one TCP connection, either dialled out or handed over from a listener, and feeds what it
 * receives into ByteBuffer. RunAsync connects, starts a background read loop, runs
 * ConnectedCallback, and then waits for the loop to end. If AutoReconnect is set and the client
 * dialled out itself, it then starts again with a longer timeout. The read loop appends each chunk
 * to ByteBuffer, then invokes ReceivedCallback, and completes closedTcs when the stream ends or
 * fails. WaitAsync races new buffer data against that closure.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Mivanix.EslControl
{
    public class AsyncTcpClient : IDisposable
    {
        TcpClient tcpClient;

        NetworkStream stream;

        TaskCompletionSource<bool> closedTcs = new TaskCompletionSource<bool>();


        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>
        ///   Gets or sets maximum connect timeout, used when reconnecting.
        /// </summary>
        public TimeSpan MaxConnectTimeout { get; set; } = TimeSpan.FromMinutes(1);

        public ByteBuffer ByteBuffer { get; private set; } = new ByteBuffer();

        public AsyncTcpClient()
        {
            // The source is completed from the start, so IsClosing is true and WaitAsync returns
            // false before any connection exists.
            closedTcs.SetResult(true);
        }

        public event EventHandler<AsyncTcpEventArgs> Message;

        public TcpClient ServerTcpClient { get; set; }

        public EndPoint RemoteEndPoint { get; set; }

        public bool AutoReconnect { get; set; }

        public string HostName { get; set; }

        public IPAddress IPAddress { get; set; }

        public int Port { get; set; }

        public bool IsConnected => tcpClient.Client.Connected;

        public Task ClosedTask => closedTcs.Task;

        public bool IsClosing => ClosedTask.IsCompleted;

        public Func<AsyncTcpClient, bool, Task> ConnectedCallback { get; set; }

        public Action<AsyncTcpClient, bool> ClosedCallback { get; set; }

        public Func<AsyncTcpClient, int, Task> ReceivedCallback { get; set; }

        public Func<AsyncTcpClient, Task> TransmitCallback { get; set; }

        public async Task RunAsync()
        {
            var isReconnected = false;
            // Starting at -1 makes the first attempt count as 0, so it uses exactly
            // ConnectTimeout.
            var reconnectTry = -1;

            do
            {
                reconnectTry++;
                // Each connection gets a fresh buffer, so bytes left over from a previous
                // connection are never read after a reconnect.
                ByteBuffer = new ByteBuffer();
                if (ServerTcpClient != null)
                {
                    // A socket accepted by a listener is already connected, so dialling is
                    // skipped, and the loop condition then ends RunAsync after this one
                    // connection.
                    tcpClient = ServerTcpClient;
                }
                else
                {
                    // The timeout grows by one twentieth of the gap per retry and stops growing at
                    // 20 retries; with 5 s and 60 s, retry 0 gives 5 s, retry 4 gives 16 s and
                    // retry 20 or more gives 60 s.
                    var timeout = TimeSpan.FromTicks(ConnectTimeout.Ticks +
                        (((MaxConnectTimeout.Ticks - ConnectTimeout.Ticks) / 20) * Math.Min(reconnectTry, 20)));

                    tcpClient = new TcpClient(AddressFamily.InterNetworkV6);
                    // DualMode lets the IPv6 socket also reach IPv4 addresses.
                    tcpClient.Client.DualMode = true;

                    Message?.Invoke(this, new AsyncTcpEventArgs("Connecting to server"));

                    Task connectTask;
                    if (!string.IsNullOrWhiteSpace(HostName))
                        connectTask = tcpClient.ConnectAsync(HostName, Port);
                    else
                        connectTask = tcpClient.ConnectAsync(IPAddress, Port);

                    var timeoutTask = Task.Delay(timeout);

                    if (await Task.WhenAny(connectTask, timeoutTask) == timeoutTask)
                    {
                        Message?.Invoke(this, new AsyncTcpEventArgs("Connection timeout"));
                        // The continue jumps to the loop condition, so without AutoReconnect a
                        // timeout ends RunAsync without ever connecting.
                        continue;
                    }

                    try
                    {
                        await connectTask;
                    }
                    catch (Exception e)
                    {
                        Message?.Invoke(this, new AsyncTcpEventArgs("Error connecting to remote host", e));
                        // Waiting out the rest of the timeout keeps failed attempts as far apart
                        // as timed-out ones.
                        await timeoutTask;
                        continue;
                    }
                }

                // A successful connect resets the backoff, so the next reconnect starts at
                // ConnectTimeout again.
                reconnectTry = -1;

                stream = tcpClient.GetStream();

                var networkReadTask = Task.Run(async () =>
                {
                    var readBuffer = new byte[8192];

                    while (true)
                    {
                        int count;
                        try
                        {
                            // ReadAsync yields 0 when the remote side closes the connection, which
                            // ends the loop below.
                            count = await stream.ReadAsync(readBuffer, 0, readBuffer.Length);
                            Message?.Invoke(this, new AsyncTcpEventArgs($"Received result {count}"));
                        }
                        catch (Exception e)
                        {
                            Message?.Invoke(this, new AsyncTcpEventArgs("Error reading from remote host", e));
                            break;
                        }

                        if (count > 0)
                        {
                            // The bytes are stored before ReceivedCallback runs, so the callback
                            // can already read them from ByteBuffer.
                            await ByteBuffer.TransmitAsync(readBuffer, 0, count);
                            await OnReceivedAsync(count);
                        }
                        if (count == 0)
                        {
                            break;
                        }
                    }

                    // Completing the source makes pending WaitAsync calls return false.
                    closedTcs.TrySetResult(true);
                    OnClosed(true);
                });

                // A fresh, incomplete source marks the connection as open for IsClosing and
                // WaitAsync.
                closedTcs = new TaskCompletionSource<bool>();

                // The read loop is already running here, so data can arrive while
                // ConnectedCallback is still executing.
                await OnConnectedAsync(isReconnected);
                await networkReadTask;
                tcpClient.Close();

                isReconnected = true;
            }
            while (AutoReconnect && ServerTcpClient == null);
        }

        public async Task Send(ArraySegment<byte> data, CancellationToken cancellationToken = default)
        {
            if (!tcpClient.Client.Connected)
                throw new InvalidOperationException("Not connected.");

            await stream.WriteAsync(data.Array, data.Offset, data.Count, cancellationToken);
        }

        public async Task Flush(CancellationToken cancellationToken = default)
        {
            if (!tcpClient.Client.Connected)
                throw new InvalidOperationException("Not connected.");

            await stream.FlushAsync(cancellationToken);
        }

        protected virtual Task OnConnectedAsync(bool isReconnected)
        {
            return ConnectedCallback?.Invoke(this, isReconnected) ?? Task.CompletedTask;
        }

        protected virtual void OnClosed(bool remote)
        {
            ClosedCallback?.Invoke(this, remote);
        }

        protected virtual Task OnReceivedAsync(int count)
        {
            return ReceivedCallback?.Invoke(this, count) ?? Task.CompletedTask;
        }

        protected virtual Task OnTransmitAsync()
        {
            return TransmitCallback?.Invoke(this) ?? Task.CompletedTask;
        }

        public void Disconnect()
        {
            tcpClient.Client.Disconnect(false);
        }

        public void Dispose()
        {
            AutoReconnect = false;
            // Clearing AutoReconnect first stops RunAsync from dialling again once the disposed
            // socket ends the read loop.
            tcpClient?.Dispose();
            stream = null;
        }

        /// <summary>
        /// Wait for data form TCP
        /// </summary>
        public async Task<bool> WaitAsync(CancellationToken cancellationToken = default)
        {
            // Returns true when ByteBuffer signals data, and false when the connection closed
            // first or was already closed.
            return await Task.WhenAny(ByteBuffer.WaitAsync(cancellationToken), closedTcs.Task) != closedTcs.Task;
        }
    }
}
