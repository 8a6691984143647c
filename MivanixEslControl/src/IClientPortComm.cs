/*
 * Abstracts a client port connection: open, test and close it, write Cmd objects, read raw bytes
 * and flush.
 */
using System.IO.Ports;
using System.Net.NetworkInformation;

namespace Mivanix.EslControl
{
    internal interface IClientPortComm
    {
        int Write(Cmd cmd);
        int Read(byte[] buffer, int offset, int count);
        int BytesToRead();
        string GetName();
        void Open();
        bool IsOpen();
        void Close();
        void Flush();
    }
}
