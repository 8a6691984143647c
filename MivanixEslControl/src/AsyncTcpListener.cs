/*
 * For each accepted socket, creates a client of type TClient, hands it the socket and remote
 * endpoint, and returns the task that runs that connection.
 */
using System.Threading.Tasks;
using System.Net.Sockets;

namespace Mivanix.EslControl
{
    public class AsyncTcpListener<TClient> : AsyncTcpListener where TClient : AsyncTcpClient, new()
    {
        public AsyncTcpListener()
        {
        }

        protected override Task OnClientConnected(TcpClient tcpClient)
        {
            var client = new TClient();
            client.ServerTcpClient = tcpClient;
            client.RemoteEndPoint = tcpClient.Client.RemoteEndPoint;
            return client.RunAsync();
        }
    }
}
