using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using Timer = System.Threading.Timer;
using Microsoft.Win32.SafeHandles;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Mivanix.EslControl
	{
	class TtyClientPortComm : IClientPortComm
		{
		/// <summary>
		/// Static timers and the SafeToSend flag are shared by every instance, so two ports share
		/// one send gate.
		/// </summary>
		private static Timer EslDataReadTimer = new Timer(ReadVoidDetectedCallback, null, Timeout.Infinite, Timeout.Infinite);
		private static Timer EslPollInfoTimer = new Timer(ExpectPollInfoCallback, null, Timeout.Infinite, Timeout.Infinite);
		private static volatile bool SafeToSend = true;

		Stream ttyPort;
		String ttyName;
		readonly ConcurrentQueue<byte> rxBuffer = new ConcurrentQueue<byte>();
		readonly ConcurrentQueue<Cmd> txBuffer = new ConcurrentQueue<Cmd>();

		Thread RxTxThread;
		public Boolean stop_threads;
		SerialPort port;

		[DllImport("Kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern SafeFileHandle CreateFile(String filename, [MarshalAs(UnmanagedType.U4)] FileAccess fileaccess, [MarshalAs(UnmanagedType.U4)] FileShare fileshare, Int32 securityattributes, [MarshalAs(UnmanagedType.U4)] FileMode creationdisposition, Int32 flags, IntPtr template);

		[DllImport("Kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern UInt32 CloseHandle(SafeFileHandle hObject);

		public TtyClientPortComm(String ttyName)
			{
			this.ttyName = ttyName;
			ttyPort = null;
			RxTxThread = null;
			}

		// Estimate of number of bytes in receive buffer
		// (only guaranteed to *not* decrease - an RF packet
		// can come in at any time)
		public Int32 BytesToRead()
			{
			return rxBuffer.Count;
			}

		// Flush transmit buffer
		public void Flush()
			{
			}

		// Return name of port
		public String GetName()
			{
			return ttyName;
			}

		// Indicates if port is open
		public Boolean IsOpen()
			{
			return ttyPort != null;
			}

		// Open port. 
		public void Open()
			{
			// The port opened is the one named by ttyName, which GetName also reports.
			port = new SerialPort(ttyName)
			{ BaudRate = 115200 };
			port.Open();
			ttyPort = port.BaseStream;
			stop_threads = false;

			if (RxTxThread == null || !RxTxThread.IsAlive)
				{
				RxTxThread = new Thread(ReadWriteThread);
				RxTxThread.Start(this);
				}
			}

		static void ExpectPollInfoCallback(Object state)
			{
			// We expect that we will get a Poll info from the ESL host after we sent data to the device.
			// If by this time we didn't get any messages from ESL host, that means we are talking to Real ESL labels.
			// ESL host sends Poll info only after data transfer is complete, 
			// so it is safe to send.
			SafeToSend = false;             // Don't send if we still didn't receive anything from ESL Host.
			// Sending stays blocked until ReadVoidDetectedCallback sees 100 ms with no fresh data.
			EslDataReadTimer.Change(100, 1000); // Expect read from ESL host.
			}

		static void ReadVoidDetectedCallback(Object state)
			{
			// This means we didn't receive any messages from host-based ESL.
			if (!SafeToSend)
				{
				SafeToSend = true;
				// Passing -1 (Timeout.Infinite) to both arguments stops the timer.
				EslDataReadTimer.Change(Timeout.Infinite, Timeout.Infinite);  // disable timer.
				}
			}

		/// <summary>
		/// Close port
		/// </summary>
		public void Close()
			{
			// Physical TTY port - close it
			if (ttyPort != null)
				{
				stop_threads = true;
				port.Close();
				ttyPort.Close();
				//	May have to wait for thread to respond
				RxTxThread?.Interrupt();
				// Waits for the reader thread to exit before ttyPort is cleared, so it does not
				// read from a null stream.
				while (RxTxThread?.IsAlive == true)
					Thread.Sleep(1);
				ttyPort = null;
				}
			}

		/// <summary>
		/// Blocking read
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public int Read(byte[] buffer, int offset, int count)
			{
			Int32 size = 0;

			try
				{
				// Blocks until the whole count is buffered, giving up with 0 only when
				// stop_threads is set.
				while (rxBuffer.Count < count)
					{
					Thread.Sleep(1);

					if (stop_threads == true)
						return 0;
					}

				for (size = 0; size < count; size++)
					{
					byte rxVal = 99;
					Int32 timeout = 100;
					// After about 100 ms without a byte the previous value is kept, but size still
					// advances.
					while (!rxBuffer.TryDequeue(out rxVal))
						{
						if (--timeout == 0)
							break;
						Thread.Sleep(1);
						}
					buffer[size + offset] = rxVal;
					}
				}
			catch (Exception ex)
				{
				Trace.WriteLine(ex.Message);
				}

			return size;
			}

		/// <summary>
		/// Write()
		/// </summary>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public int Write(Cmd cmd)
			{
			txBuffer.Enqueue(cmd);
			return cmd.Length();
			}

		public static void ReadWriteThread(Object data)
			{
			TtyClientPortComm tty = (TtyClientPortComm)data;
			Byte[] buffer = new Byte[1024];
			Int32 len = 0;
			while (true)
				{
				if (tty.stop_threads == true) break;
				try
					{
					// Send & Rx
					len = tty.port.BytesToRead > 0 ? tty.ttyPort.Read(buffer, 0, buffer.Length) : 0;
					if (len > 0)
						{
						// The poll-info timer is armed only when a read starts after a quiet
						// period, not at every chunk.
						if (SafeToSend)
							{
							// Once message is received, we expect poll info within a second, according to the specification.
							EslPollInfoTimer.Change(950, 1000);
							}
						// We reset our timer of reading void. 
						EslDataReadTimer.Change(50, 1000);  // Check data void every second.
						// We are receiving something from ESL host, so it is not safe to send.
						SafeToSend = false;
						for (Int32 i = 0; i < len; i++)
							tty.rxBuffer.Enqueue(buffer[i]);
						}
					else if (SafeToSend && tty.txBuffer.Count > 0)
						{
						// Dequeue and send
						Cmd cmd;
						while (!tty.txBuffer.TryDequeue(out cmd))
							Thread.Sleep(1);
						Byte[] bytes = cmd.ToByteArray();
						tty.ttyPort.Write(bytes, 0, bytes.Length);
						Thread.Sleep(1);
						}
					else
						Thread.Sleep(1); // nothing doing, yield (allow reads and writes)
					}
				catch (Exception ex)
					{
					Trace.WriteLine("[txThread] " + ex.Message);
					}
				}
			}
		}

	}
