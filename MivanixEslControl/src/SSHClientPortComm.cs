/*
 * Wraps an SSH.NET client and its interactive shell stream so callers can open a
 * password-authenticated session to one host and port, send commands or raw text, and poll for and
 * read the shell's output. Open must succeed before the write and read methods do anything; until
 * then they return false, null or 0, or do nothing. Open, Close, IsOpen, WriteCommand and
 * DataAvailable log failures through EslNetworkController and return false or swallow them. The
 * Write and Read overloads have no exception handling, so their exceptions reach the caller.
 */
using System;
using System.Net;

using Renci.SshNet;
using Renci.SshNet.Common;

namespace Mivanix.EslControl
{
    internal class SSHClientPortComm
    {
        //TCP client to stablish the SSH protocol
        SshClient sshClient;

        IPAddress Ip;
        ushort Port;
        string Name;

        ShellStream shellCli;

        string Pass;
        string Login;


        public SSHClientPortComm(System.Net.IPAddress ip, ushort port, string login, string pass)
        {
            this.Ip = ip;
            this.Port = port;
            // A label only, made of the IP's text, a colon and the port, and returned by GetName.
            this.Name = ip + ":" + port;
            this.Login = login;
            this.Pass = pass;
        }

        public string GetName()
        {
            return Name;
        }

        public bool Open()
        {
            try
            {
                sshClient = new SshClient(Ip.ToString(), Port, Login, Pass);
                sshClient.Connect();

                // The terminal name is the IP string, with 80 columns by 24 rows, 800 by 600
                // pixels and a 1024-byte buffer.
                shellCli = sshClient.CreateShellStream(Ip.ToString(), 80, 24, 800, 600, 1024);

                return true;

            }
            catch (Exception ex)
            {
                // A failure in either connecting or creating the shell is logged and reported as
                // false.
                EslNetworkController.LogException("OpeningSSH Client: " + ex.Message);
                return false;
            }
        }

        public void Close()
        {
            try
            {
                if (sshClient != null)
                    sshClient.Disconnect();
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException("Closing SSHClient: " + ex.Message);
            }
        }

        public bool IsOpen()
        {
            try
            {
                // Reads the library's live connection state, so a session that drops shows as
                // closed even without Close.
                return sshClient == null ? false : sshClient.IsConnected;
            }
            catch (Exception ex)
            {
                EslNetworkController.LogMessage("IsOpen: " + ex.Message);
                return false;
            }
        }

        public bool WriteCommand(string command)
        {
            if ((sshClient == null) && (shellCli == null))
                return false;

            try
            {
                // WriteLine adds a line terminator, so the remote shell receives the text as a
                // whole command line.
                shellCli.WriteLine(command);

                return true;
            }
            catch (Exception ex)
            {
                EslNetworkController.LogMessage("WriteCommand: " + ex.Message);

                return false;
            }

        }

        public void Write(string data)
        {

            if (sshClient != null && shellCli != null)
            {
                // Unlike WriteCommand, the text is sent as it is, with no newline added.
                shellCli.Write(data);
            }

        }

        public void Write(byte[] buffer, int len)
        {

            if (sshClient != null && shellCli != null)
            {
                shellCli.Write(buffer, 0, len);
            }

        }



        public bool DataAvailable()
        {
            try
            {
                if (sshClient != null && shellCli != null)
                {
                    // Only reports whether output is buffered, so callers can check before
                    // reading.
                    return shellCli.DataAvailable;
                }

                return false;
            }
            catch (Exception ex)
            {
                EslNetworkController.LogMessage("DataAvailable: " + ex.Message);
                return false;
            }
        }

        public string Read()
        {

            if (sshClient != null && shellCli != null)
            {
                // Returns the text the shell stream has buffered; null only when no session was
                // opened.
                return shellCli.Read();
            }

            return null;
        }

        public int Read(byte[] dest, int offset, int maxlen)
        {

            if (sshClient != null && shellCli != null)
            {
                // Returns how many bytes were copied into dest, starting at offset and never more
                // than maxlen.
                return shellCli.Read(dest, offset, maxlen);
            }

            return 0;
        }

    }
}
