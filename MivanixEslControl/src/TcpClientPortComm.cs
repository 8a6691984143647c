using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Timer = System.Timers.Timer;


namespace Mivanix.EslControl
	{
	class TcpClientPortComm : IClientPortComm
		{
		TcpClient Tcp;
		readonly Int32 Port;
		readonly String Name;
		readonly EslBaseStation Ebs;
		public IPAddress Ip;
		Boolean connecting = false;
		Boolean ReportErrors = true;

		public TcpClientPortComm(IPAddress ip, ushort port, EslBaseStation ebs)
			{
			Ip = ip;
			Port = port;
			Name = Ip + ":" + port;
			Ebs = ebs;
			}

		private void ConnectCallback(IAsyncResult ar)
			{
			// Callbacks from a replaced client, or ones not yet complete, are ignored.
			if (this != ar.AsyncState || !ar.IsCompleted) return;
			try
				{
				//  Probably good but currently broken on Mac/Mono, exception message is garbled and indication of why there's no response is unavailable
				if (Tcp.Client != null && Tcp.Connected)
					Tcp.Client.EndConnect(ar);
				// A successful connect re-enables error logging, so each streak of failures is
				// logged once.
				ReportErrors = true;
				}
			//  This is normal, nothing to listen to yet
			catch (SocketException)
				{
				if (ReportErrors)
					{
					ReportErrors = false;
					EslNetworkController.LogException(Ebs, "Connection attempt failed (" + Ip.ToString() + ")");
					}
				}
			catch (Exception ex)
				{
				if (ReportErrors)
					{
					ReportErrors = false;
					EslNetworkController.LogException(Ebs, "Connect: " + ex.Message);
					}
				}
			finally
				{
				// Cleared in finally so a failed attempt still lets Open try again.
				connecting = false;
				}
			}

		public void Open()
			{
			// While a connect is pending, further Open calls do nothing instead of discarding the
			// client in flight.
			if (!connecting)
				{
				try
					{
					// Any earlier client is torn down before a new one is built, because a
					// TcpClient cannot reconnect after Close.
					if (Tcp != null)
						{
						if (Tcp.Client != null)
							Tcp.Client.Close();
						Tcp.Close();
						Tcp.Dispose();
						}
					Tcp = new TcpClient
					{
						ExclusiveAddressUse = true,
						ReceiveTimeout = 1000,
						SendTimeout = 1000,
						SendBufferSize = 0x80000, ReceiveBufferSize = 0x80000,
						NoDelay = false
					};
					connecting = true;
					Tcp.BeginConnect(Ip, Port, ConnectCallback, this);
					}
				catch (Exception ex)
					{
					connecting = false;
					if (ReportErrors)
						{
						ReportErrors = false;
						EslNetworkController.LogException(Ebs, "Open: " + ex.Message);
						}
					}
				}
			}

		/// <summary>
		/// Close()
		/// </summary>
		public void Close()
			{
			if (Tcp != null && Tcp.Client != null)
				{
				// TCP port - close it
				try
					{
					if (Tcp.Connected)
						{
						Tcp.Client.Disconnect(false);
						Tcp.Close();
						}
					}
				catch (Exception ex)
					{
					if (ReportErrors)
						{
						ReportErrors = false;
						EslNetworkController.LogException(Ebs, "Close: " + ex.Message);
						}
					}
				}
			}

		/// <summary>
		/// Port is open
		/// </summary>
		/// <returns></returns>
		public Boolean IsOpen()
			{
			if (Tcp == null || Tcp.Client == null) return false;
			return Tcp.Connected;
			}

		/// <summary>
		/// BytesToRead()
		/// </summary>
		/// <returns></returns>
		public Int32 BytesToRead()
			{
			if (Tcp == null || Tcp.Client == null) return 0;
			return Tcp.Available;
			}

		/// <summary>
		/// Write()
		/// </summary>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public Int32 Write(Cmd cmd)
			{
			// -1 tells the caller nothing was sent, either because the client is disconnected or
			// because the write failed.
			Int32 sent = -1;
			if (Tcp == null || Tcp.Client == null)
				throw new InvalidOperationException("TCP Connection not initialized");
			if (Tcp.Connected)
				{
				try
					{
					Byte[] bytes = cmd.ToByteArray();
					Tcp.GetStream().Write(bytes, 0, bytes.Length);
					sent = bytes.Length;
					}
				catch (IOException)
					{
					EslNetworkController.LogException(Ebs, "Could not send data");
					}
				catch (Exception ex)
					{
					EslNetworkController.LogException(Ebs, "TCP Write: " + ex.ToString());
					}
				}
			return sent;
			}

		public void Flush()
			{
			if (Tcp == null || Tcp.Client == null)
				throw new InvalidOperationException("TCP Connection not initialized");
			if (Tcp.Connected)
				{
				try
					{
					Tcp.GetStream().Flush();
					}
				catch (Exception ex)
					{
					EslNetworkController.LogException(Ebs, "TCP Flush" + ex.ToString());
					}
				}
			}

		/// <summary>
		/// Blocking read, waiting until we receive count bytes
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public int Read(byte[] buffer, int offset, int count)
			{
			Int32 received = 0;     // return value
			if (Tcp == null || Tcp.Client == null) throw new InvalidOperationException("TCP Connection not initialized");
			try
				{
				// Stream.Read may return fewer bytes than asked, so reads repeat until count bytes
				// are in the buffer.
				while (received < count)
					{
					//  For Mono we don't get an IO exception when the base station disconnects, the EslLabel is responsible for polling the connection
					//  If we couldn't receive, we want to terminate the connection here so that we can reset the receive buffers in Mono for the next attempt
					if (!Tcp.Connected)
						throw new InvalidOperationException("TCP not connected");
					// We have to do lots of little reads and build up a return value until we get count bytes
					// As far as I can tell, we have to repeatedly attempt a read until we get all of 'count'
					// This is probably because the networks sends it in chunks, respects the receive buffer, etc
					Int32 n = Tcp.GetStream().Read(buffer, offset + received, (count - received));
					if (n == 0)
						throw new IOException("TCP connection closed by peer");
					received += n;
					}
				}
			catch (Exception)
				{
				// Any failure, including a partial read, returns 0, so callers cannot tell a
				// timeout from a disconnect by the count.
				received = 0;
				}
			return received;
			}

		public String GetName()
			{
			return Name;
			}

		public void Dispose()
			{
			if (Tcp != null) Tcp.Dispose();
			}
		}
	}
